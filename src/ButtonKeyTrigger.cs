using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Clicks the button on the same object when its key (the device's back key by default) is
/// pressed, if AdditionalCheckMethod allows it.
/// </summary>
public class ButtonKeyTrigger : MonoBehaviour
{
    public KeyCode key = KeyCode.Escape;

    void Update()
    {
        Button button = GetComponent<Button>();
        if (Input.GetKeyDown(key) && button != null && button.interactable && AdditionalCheckMethod())
        {
            button.onClick.Invoke();
        }
    }

    protected virtual bool AdditionalCheckMethod()
    {
        return true;
    }
}
