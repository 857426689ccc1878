using System;
using GooglePlayGames;
using UnityEngine;

/// <summary>
/// Signs in to Google Play Games and hands the start back to GameLauncher.
/// </summary>
public class GplayManager : MonoBehaviour
{
    public static GplayManager instance;

    public bool authenticated;
    public string tokenId = string.Empty;

    public event Action authenticatedEvent;

    private bool _fromUI;

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// silent: no sign-in screen, for a player who signed in before. fromUI: asked from a menu, so
    /// GameLauncher is not resumed afterwards.
    /// </summary>
    public void InitGplay(bool silent, bool fromUI)
    {
        _fromUI = fromUI;
        PlayGamesPlatform.Activate();
        PlayGamesPlatform.Instance.Authenticate(OnAuthenticated, silent);
    }

    /// <summary>
    /// On success the "Gplay" preference remembers the sign-in. Then a remembered account logs in,
    /// otherwise the player chooses between creating and restoring one.
    /// </summary>
    private void OnAuthenticated(bool success)
    {
        Debug.Log("GplayManager::OnAuthenticated : " + success);
        authenticated = success;
        if (success)
        {
            tokenId = PlayGamesPlatform.Instance.GetIdToken();
            PlayerPrefs.SetString("Gplay", "true");
            PlayerPrefs.Save();
        }

        if (authenticatedEvent != null)
        {
            authenticatedEvent();
        }

        if (_fromUI || GameLauncher.instance == null)
        {
            return;
        }
        if (PlayerPrefs.HasKey("email"))
        {
            GameLauncher.instance.Login(false);
        }
        else
        {
            GameLauncher.instance.OpenCreateOrRestore("Show");
        }
    }
}
