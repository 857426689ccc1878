using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The big message of the fight screen ("Fight !", "K.O"...). A message that does not stay goes
/// away after showTime seconds.
/// </summary>
public class InfoText : MonoBehaviour
{
    public static InfoText instance;

    public Text text;
    public float showTime = 1.5f;

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public void Show(string message, bool stay)
    {
        CancelInvoke("Hide");
        text.text = message;
        text.gameObject.SetActive(true);
        if (!stay)
        {
            Invoke("Hide", showTime);
        }
    }

    private void Hide()
    {
        text.gameObject.SetActive(false);
    }
}
