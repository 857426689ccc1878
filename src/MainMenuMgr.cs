using UnityEngine;

/// <summary>
/// The main menu scene's manager: its mailbox, and the news shown on arrival when the player lets
/// them show today.
/// </summary>
public class MainMenuMgr : MonoBehaviour
{
    public static MainMenuMgr instance;

    public GameObject mailbox;
    public WhatsNewsDisplayer whatsNewsDisplayer;

    void Awake()
    {
        instance = this;
        if (whatsNewsDisplayer != null)
        {
            whatsNewsDisplayer.gameObject.SetActive(GameManager.instance.whatsNews.canShow);
        }
    }

    void OnDestroy()
    {
        instance = null;
    }
}
