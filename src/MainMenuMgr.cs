using UnityEngine;

/// <summary>
/// The main menu scene's manager: its mailbox.
/// </summary>
public class MainMenuMgr : MonoBehaviour
{
    public static MainMenuMgr instance;

    public GameObject mailbox;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }
}
