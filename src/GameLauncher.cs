/*
 * Drives the app's startup. It asks the REST service for the store version and, when it matches,
 * starts the GplayManager step; then it either registers a new account or restores an existing one
 * through the create and restore forms. Each REST call answers through a callback with the shape
 * (data, error, userState); a token is fetched after registering or before restoring, and a valid
 * token starts the ConnectPlayer coroutine. ConnectPlayer fires a batch of data refreshes and
 * fills updateActions with one slot per expected reply, and UpdateSOCallback counts replies
 * against it to move the progress bar and load the main menu. Error popups retry the version check
 * or the login, or quit.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public class GameLauncher : MonoBehaviour
{
    #region Enum
    /// <summary>
    /// Target sent to RestIO and, cast to int, used as the parameter of the version request.
    /// </summary>
    public enum Platform
    {
        EDITOR,
        ANDROID,
        IOS
    }
    #endregion

    /// <summary>
    /// Request body for the "Account"/"Register" call; CreateAccount fills both NickName and Email
    /// from the same user name field.
    /// </summary>
    [System.Serializable]
    public class Account
    {
        public string NickName;
        public string Email;
        public string Password;
        public string ConfirmPassword;
    }

    # region Varibales
    /// <summary>
    /// Set in Awake to the last launcher that woke; callbacks such as CreateProfilCallback reach
    /// GetTokenCallback through it.
    /// </summary>
    public static GameLauncher instance;

    /// <summary>
    /// Animators driven by trigger names such as "Show" and "Hide" through the Open* methods and
    /// the login callbacks.
    /// </summary>
    public Animator newOrRestorePopUp;
    public Animator restorePopUp;
    public Animator newUserPopUp;

    public RestoreProfil restoreProfil;
    public CreateProfil createProfil;
    public GCMRegister gcm;

    public ProgressBar progressBar;
    /// <summary>
    /// Passed as is to SmoothSceneLoader when the main menu scene is loaded.
    /// </summary>
    private System.Action<object> tutorialCallback;

    /// <summary>
    /// Set only after a successful registration; ConnectPlayer then skips the daily step request
    /// and marks dailyRewards.firstConnection instead.
    /// </summary>
    private bool _firstConnect;
    /// <summary>
    /// Number of data refresh replies counted so far by UpdateSOCallback; compared against
    /// updateActions.Count.
    /// </summary>
    private int _updateSOIterator;
    /// <summary>
    /// Its length is the number of UpdateSOCallback calls ConnectPlayer waits for, so every entry,
    /// null included, stands for one expected reply.
    /// </summary>
    private List<Action<object[], Action<object, Exception, object>, object, bool>> updateActions = new List<Action<object[], Action<object, Exception, object>, object, bool>>();

    /// <summary>
    /// Remembered so a login retry from the error popup calls Login with the same argument.
    /// </summary>
    private bool _loginFromUi;

    /// <summary>
    /// Set when a token request fails; from then on Login sends the typed email and password
    /// instead of the stored login.
    /// </summary>
    private bool authError;
    #endregion
    void Awake()
    {
        instance = this;
        // Keeps the launcher alive across the switch to "Main Menu", since replies and their
        // callbacks can arrive after the scene change starts.
        DontDestroyOnLoad(this);
    }

    private Platform platform;

    public void Start()
    {
        // The platform is fixed here, so CheckStoreVersion always takes the request branch after
        // Start.
        platform = Platform.ANDROID;
        RestIO.instance.platform = platform;
        Application.targetFrameRate = 60;
        CheckStoreVersion();
    }

    /// <summary>
    /// Quits whichever button was pressed.
    /// </summary>
    private void popUpErrorQuit(bool isYes, object userState = null)
    {
        Application.Quit();
    }

    public void CheckStoreVersion()
    {
        // Outside EDITOR the login only starts once the server version has come back and matched.
        if (platform != Platform.EDITOR)
        {
            RestIO.instance.Request<string>("Versions", "GetVersion", (int)platform, new Action<object, Exception, object>[] { OnStoreVersionReceived }, null, true, true, RestIO.RESTMethod.GET);
        }
        else
        {
            StartLoginProcess();
        }
    }

    private void OnStoreVersionReceived(object data, Exception error, object userData)
    {
        if (error != null)
        {
            // Stays 0 for any failure other than an InternetException, which shows as 101.
            int codeError = 0;
            if (error is InternetException)
            {
                codeError = 101;
            }
            Debug.LogWarning("*****************ERROR  : " + error.Message);
            var popup = PopUpManager.Instance.Show(PopUpManager.PopUpType.YesNo, TranslationManager.GetTranslationStatic("RetryMessage", "Errors") + ". Error code : " + codeError, TranslationManager.GetTranslationStatic("NetworkErrorTitle", "Errors"), "") as PopUpYesNo;
            // Yes on this popup reruns CheckStoreVersion, No quits.
            popup.OnClickedHandler += popup_OnClickedHandler;
            return;
        }
            

        var version = (string) data;
        // Exact string comparison: "1.2" and "1.2.0" count as different, and a mismatch shows the
        // version popup and stops the login.
        if (version == Application.version)
        {
            StartLoginProcess();
        }
        else
        {
            var popUp = PopUpManager.Instance.Show(PopUpManager.PopUpType.Version, string.Empty, string.Empty, string.Empty) as PopUpVersion;
            popUp.Setup();
        }
    }

    private void StartLoginProcess()
    {
        // Passes whether the "Gplay" key exists in PlayerPrefs as the first argument; only the
        // key's presence matters, not its value.
        if (PlayerPrefs.HasKey("Gplay"))
        {
            GplayManager.instance.InitGplay(true, false);
        }
        else
        {
            GplayManager.instance.InitGplay(false, false);
        }
    }

    public void CreateAccount()
    {
        // Disabled until CreateProfilCallback runs, which turns it back on along every path.
        createProfil.okBtn.interactable = false;
        RestIO.instance.Request<ProfilS>("Account", "Register", new Account
        {
            NickName = createProfil.userName.text,
            Email = createProfil.userName.text,
            Password = createProfil.password.text,
            ConfirmPassword = createProfil.rePassword.text
        }, new Action<object, Exception, object>[] { CreateProfilCallback });

    }

    public void CreateProfilCallback(object user, Exception error, object userState)
    {
        if (error == null)
        {
            if (user != null && user is ProfilS)
            {
                if (gcm != null && !String.IsNullOrEmpty(gcm.GetGCMID()))
                {
                    // The callback array holds a single null, so the reply to the device
                    // registration is not handled here.
                    RestIO.instance.Request<ProfilS>("Devices", "CreateDevice", new DeviceS() { userId = (user as ProfilS).id, gcmId = gcm.GetGCMID()}, new Action<object, Exception, object>[] { null });
                }
                GameManager.instance.playerProfil.user.SetUser((user as ProfilS));
                // Builds the local profile from the user name that SetUser has just stored.
                GameManager.instance.GenerateNewProfile(GameManager.instance.playerProfil.user.userName);
                // Storing "email" makes later Login calls take the stored login path rather than
                // the typed fields.
                PlayerPrefs.SetString("email", createProfil.userName.text);
                PlayerPrefs.Save();
                newUserPopUp.SetTrigger("Hide");
                // Set before the token request so ConnectPlayer, reached through GetTokenCallback,
                // already sees the first connection.
                _firstConnect = true;
                StartCoroutine(RestIO.instance.GetToken(instance.GetTokenCallback, createProfil.userName.text, createProfil.password.text));
            }
            else
            {
                var popup = PopUpManager.Instance.Show(PopUpManager.PopUpType.YesNo, TranslationManager.GetTranslationStatic("RetryMessage", "Errors") + ". Error code : 100", TranslationManager.GetTranslationStatic("NetworkErrorTitle", "Errors"), "") as PopUpYesNo;
                popup.OnClickedHandler += popup_OnClickedHandler;
            }
        }
        else
        {
            PopUpYesNo popup = null;
            if (error is ExistException)
            {
                // An "email" message and a "nickname" message both show the NickNameExist text;
                // any other message is shown raw.
                if (error.Message.Contains("email"))
                {
                    createProfil.errorMsg.text = TranslationManager.GetTranslationStatic("NickNameExist", "Errors");
                }
                else if (error.Message.Contains("nickname"))
                {
                    createProfil.errorMsg.text = TranslationManager.GetTranslationStatic("NickNameExist", "Errors");
                }
                else
                {
                    createProfil.errorMsg.text = error.Message;
                }
            }
            else if (error is DoublonException ||
                     error is SQLException)
            {
                popup = PopUpManager.Instance.Show(PopUpManager.PopUpType.YesNo, TranslationManager.GetTranslationStatic("RetryMessage", "Errors") + ". Error code : " + (error as BaseException).codeError, TranslationManager.GetTranslationStatic("NetworkErrorTitle", "Errors"), "") as PopUpYesNo;
                popup.OnClickedHandler += popup_OnClickedHandler;
            }
            else if (error is InternetException)
            {
                popup = PopUpManager.Instance.Show(PopUpManager.PopUpType.YesNo, TranslationManager.GetTranslationStatic("RetryMessage", "Errors") + ". Error code : " + (error as BaseException).codeError, TranslationManager.GetTranslationStatic("NetworkErrorTitle", "Errors"), "") as PopUpYesNo;
                popup.OnClickedHandler += popup_OnClickedHandler;
            }
            else
            {
                // For an error that is not a BaseException, the null-conditional leaves the code
                // after "Error code : " blank.
                popup = PopUpManager.Instance.Show(PopUpManager.PopUpType.YesNo, TranslationManager.GetTranslationStatic("RetryMessage", "Errors") + ". Error code : " + (error as BaseException)?.codeError, TranslationManager.GetTranslationStatic("NetworkErrorTitle", "Errors"), "") as PopUpYesNo;
                popup.OnClickedHandler += popup_OnClickedHandler;
            }
        }
        createProfil.okBtn.interactable = true;
    }

    public void GetTokenCallback(object obj, Exception error, object UserState)
    {
        if (error == null)
        {
            // The is test already fails for null, so any reply that is not a Token, null included,
            // shows the auth error popup.
            if (!(obj is Token) || obj == null)
            {
                // No click handler is attached here, so neither answer retries or quits.
                PopUpManager.Instance.Show(PopUpManager.PopUpType.YesNo, TranslationManager.GetTranslationStatic("AuthErrorMessage", "Errors") + ". Error code : 100", TranslationManager.GetTranslationStatic("NetworkErrorTitle", "Errors"), "");
            }
            else
            {
                StartCoroutine(ConnectPlayer());
            }
        }
        else
        {
            PopUpManager.Instance.Show(PopUpManager.PopUpType.YesNo, TranslationManager.GetTranslationStatic("AuthErrorMessage", "Errors") + ". Error code : " + (error as BaseException)?.codeError, TranslationManager.GetTranslationStatic("NetworkErrorTitle", "Errors"), "");
        }
    }

    public void GetProfilCallback(object user, Exception error, object userState)
    {
        if (error == null)
        {
            if (user != null && user is ProfilS)
            {
                if (gcm != null && !String.IsNullOrEmpty(gcm.GetGCMID()))
                {
                    RestIO.instance.Request<ProfilS>("devices", "CreateDevice", new DeviceS() { userId = (user as ProfilS).id, gcmId = gcm.GetGCMID()}, new Action<object, Exception, object>[] { null });
                }

                // Saves the typed email when nothing is stored yet, or when a password was typed
                // that differs from the stored "pwd" value.
                if ((!PlayerPrefs.HasKey("email") && !PlayerPrefs.HasKey("pwd")) ||
                    (restoreProfil.password.text != string.Empty && restoreProfil.password.text != PlayerPrefs.GetString("pwd")))
                {
                    PlayerPrefs.SetString("email", restoreProfil.email.text);
                    PlayerPrefs.Save();
                }
                // Reached with a token already fetched by Login; a new one is requested only if
                // RestIO says it is needed, otherwise the player connects straight away.
                if (RestIO.instance.NeedToken())
                {
                    StartCoroutine(RestIO.instance.GetToken(instance.GetTokenCallback, ""));
                }
                else
                {
                    StartCoroutine(ConnectPlayer());
                }                    
            }
            else
            {
                PopUpManager.Instance.Show(PopUpManager.PopUpType.Information, TranslationManager.GetTranslationStatic("RetryMessage", "Errors") + ". Error code : 100", TranslationManager.GetTranslationStatic("NetworkErrorTitle", "Errors"), "");
            }
        }
        else
        {
            PopUpYesNo popup = null;
            // A NotExistException shows no popup and leaves the forms as they are.
            if (error is NotExistException)
            {                
            }
            else if (error is DoublonException ||
                     error is SQLException)
            {
                popup = PopUpManager.Instance.Show(PopUpManager.PopUpType.YesNo, TranslationManager.GetTranslationStatic("RetryMessage", "Errors") + ". Error code : " + (error as BaseException).codeError, TranslationManager.GetTranslationStatic("NetworkErrorTitle", "Errors"), "") as PopUpYesNo;
                // Yes on these popups repeats the login with the saved _loginFromUi value; No
                // quits.
                popup.OnClickedHandler += popup_OnClickedHandlerLogin;
            }
            else if (error is InternetException)
            {
                popup = PopUpManager.Instance.Show(PopUpManager.PopUpType.YesNo, TranslationManager.GetTranslationStatic("RetryMessage", "Errors") + ". Error code : " + (error as InternetException).codeError, TranslationManager.GetTranslationStatic("NetworkErrorTitle", "Errors"), "") as PopUpYesNo;
                popup.OnClickedHandler += popup_OnClickedHandlerLogin;
            }
            else
            {
                // Errors of any other type show the fixed code 1111.
                popup = PopUpManager.Instance.Show(PopUpManager.PopUpType.YesNo, TranslationManager.GetTranslationStatic("RetryMessage", "Errors") + ". Error code : " + 1111, TranslationManager.GetTranslationStatic("NetworkErrorTitle", "Errors"), "") as PopUpYesNo;
                popup.OnClickedHandler += popup_OnClickedHandlerLogin;
            }
        }

    }

    public void Login(bool fromUI)
    {
        _loginFromUi = fromUI;
        restoreProfil.okBtn.interactable = false;
        // Typed credentials are used on first use (no stored email) or after any earlier auth
        // failure; otherwise GetToken gets only an empty string.
        if (!PlayerPrefs.HasKey("email") || authError)
        {
            StartCoroutine(RestIO.instance.GetToken(GetFirstTokenCallBack, restoreProfil.email.text, restoreProfil.password.text));
        }
        else
        {
            StartCoroutine(RestIO.instance.GetToken(GetFirstTokenCallBack, ""));
        }
    }


    private void GetFirstTokenCallBack(object obj, Exception error, object UserState)
    {
        if (error == null)
        {
            // A reply that is not a Token shows the auth error inline instead of asking for the
            // profile.
            if (obj is Token && obj != null)
            {
                // The profile is looked up by name: the typed email if none is stored, otherwise
                // the stored one. Both callbacks in the array are passed, with the profile's
                // UpdateCallback listed before GetProfilCallback.
                RestIO.instance.Request<ProfilS>("profil", "RestoreProfil",
                    new ProfilS
                    {
                        name = !PlayerPrefs.HasKey("email")
                            ? restoreProfil.email.text
                            : PlayerPrefs.GetString("email")
                    }, new Action<object, Exception, object>[]
                                    { 
                                        GameManager.instance.playerProfil.UpdateCallback,
                                        GetProfilCallback
                                    }, true);
            }
            else
            {
                restoreProfil.errorMsg.text = TranslationManager.GetTranslationStatic("AuthErrorMessage", "Errors");
            }
        }
        else
        {
            // With a stored email, the form is prefilled and shown so the player can type the
            // password that the next Login will send.
            if (PlayerPrefs.HasKey("email"))
            {
                restoreProfil.email.text = PlayerPrefs.GetString("email");
                OpenRestoreUser("Show");
            }
            restoreProfil.errorMsg.text = TranslationManager.GetTranslationStatic("AuthErrorMessage", "Errors");
            // Once set, authError stays true for this launcher, so every later Login sends the
            // typed fields.
            authError = true;
        }
        restoreProfil.okBtn.interactable = true;
    }

    /// <summary>
    /// Yes reruns the flow from the version check; No quits.
    /// </summary>
    private void popup_OnClickedHandler(bool isYes, object userState = null)
    {
        if (isYes)
        {
            CheckStoreVersion();
        }
        else
        {
            Application.Quit();
        }
    }

    private void popup_OnClickedHandlerLogin(bool isYes, object userState = null)
    {
        if (isYes)
        {
            Login(_loginFromUi);
        }
        else
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// The trigger name is passed to the animator as given, for example "Show" or "Hide".
    /// </summary>
    public void OpenCreateOrRestore(string action)
    {
        newOrRestorePopUp.SetTrigger(action);
    }

    public void OpenRestoreUser(string action)
    {
        restorePopUp.SetTrigger(action);
    }

    public void OpenNewUser(string action)
    {
        newUserPopUp.SetTrigger(action);
    }

    IEnumerator ConnectPlayer()
    {
        // Hides both forms at once, whichever path led here.
        restoreProfil.GetComponent<CanvasGroup>().alpha = 0;
        createProfil.GetComponent<CanvasGroup>().alpha = 0;
        // Each 5 spirit runes become one rune of a random spirit. With 12, count is 2: two runes
        // are granted, 10 are taken off and 2 remain.
        if (GameManager.instance.playerProfil.SpiritRune >= 5)
        {
            var count = GameManager.instance.playerProfil.SpiritRune / 5;
            for (int i = 0; i < count; i++)
            {
                GameManager.instance.playerProfil.SetRunes(new SpiritRune { id = GameManager.instance.spirits.GetRandomSpirit().id, count = 1 });
            }
            GameManager.instance.playerProfil.user.spiritRune -= count * 5;
            // Saves the changed SpiritRune and Runes values; the one second wait that follows only
            // runs when a conversion happened.
            GameManager.instance.playerProfil.Commit(new object[] { new UpdateTag[] { UpdateTag.SpiritRune, UpdateTag.Runes } },null,null,false);
            yield return new WaitForSeconds(1);
        }
        yield return new WaitForSeconds(0.1f);
        // Set before the refresh requests below are sent.
        RestIO.instance.userId = GameManager.instance.playerProfil.user.userId;

        updateActions.Add(GameManager.instance.JinraisCodex.UpdateSO);
        updateActions.Add(GameManager.instance.userPassiveBonuses.UpdateSO);
        updateActions.Add(GameManager.instance.userSpirits.UpdateSO);
        updateActions.Add(GameManager.instance.friends.UpdateSO);
        updateActions.Add(GameManager.instance.userWeapons.UpdateSO);
        updateActions.Add(GameManager.instance.userShields.UpdateSO);
        updateActions.Add(GameManager.instance.inGameMessages.UpdateSO);
        updateActions.Add(GameManager.instance.dailyRewards.UpdateSO);
        updateActions.Add(GameManager.instance.userSpiritSkins.UpdateSO);
        updateActions.Add(GameManager.instance.smith.UpdateSO);
        updateActions.Add(GameManager.instance.whatsNews.UpdateSO);

        // The daily step is one more expected reply, except on a first connection where it is not
        // requested.
        if (!_firstConnect)
        {
            updateActions.Add(GameManager.instance.dailyRewards.GetDailyStep);
        }
        else
        {
            GameManager.instance.dailyRewards.firstConnection = true;
        }

        // Each null reserves a slot for the SetUserEquipmentsRarity reply that UpdateSOCallback
        // starts after the weapons or shields refresh when the matching regen flag is false.
        if (GameManager.instance.playerProfil.user.regenWeapon == false)
        {
            updateActions.Add(null);
        }
        if (GameManager.instance.playerProfil.user.regenShield == false)
        {
            updateActions.Add(null);
        }

        PlayerPrefs.SetString("OpeningGame", "true");
        if (!string.IsNullOrEmpty(GameManager.instance.playerProfil.user.fbId))
        {
            updateActions.Add(GameManager.instance.friends.GetProfilsFromFacebookId);
        }

        // Runs on the equipment already loaded, before the refreshes below come back.
        GameManager.instance.userWeapons.CheckEquipment();
        GameManager.instance.userShields.CheckEquipment();

        if (GplayManager.instance.authenticated)
        {
            GameManager.instance.quests.UpdateQuests(null);
        }

        //Update data
        GameManager.instance.JinraisCodex.UpdateSO(null, UpdateSOCallback, "jinrai", false);
        // The third argument is the userState that UpdateSOCallback gets back; "smith",
        // "userweapons" and "usershields" start follow-up work there. With no Facebook id, a first
        // connection and only regenWeapon false, 12 replies are expected, each adding 1/12 to the
        // bar.
        GameManager.instance.userPassiveBonuses.UpdateSO(null, UpdateSOCallback, "passivebonus", false);
        GameManager.instance.userSpirits.UpdateSO(null, UpdateSOCallback, "userspirits", false);
        GameManager.instance.userWeapons.UpdateSO(null, UpdateSOCallback, "userweapons", false);
        GameManager.instance.userShields.UpdateSO(null, UpdateSOCallback, "usershields", false);
        GameManager.instance.inGameMessages.UpdateSO(null, UpdateSOCallback, "ingamemessage", false);
        GameManager.instance.dailyRewards.UpdateSO(null, UpdateSOCallback, "dailyrewards", false);
        GameManager.instance.userSpiritSkins.UpdateSO(null, UpdateSOCallback, "userspiritskins", false);
        // Friends reply through friendsCallback, which starts SignalR and then counts the reply
        // like the others.
        GameManager.instance.friends.UpdateSO(null, friendsCallback, "friends", false);
        GameManager.instance.smith.UpdateSO(null, UpdateSOCallback, "smith", false);

        GameManager.instance.whatsNews.CheckCanShow();

        GameManager.instance.whatsNews.UpdateSO(null, UpdateSOCallback, "WhatsNews, false", true);


        if (!_firstConnect)
        {
            GameManager.instance.dailyRewards.GetDailyStep(null, UpdateSOCallback, "dailistep", false);
        }
        // Runs before the doneTutorials pass below, so that pass has the last word on which
        // triggers are finished.
        GameManager.instance.tutorialTriggers.Reset(false);
        // The tutorials that the player finished before (doneTutorials, from the server) stay finished.
        GameManager.instance.tutorialTriggers.list.FindAll(t => Array.IndexOf(GameManager.instance.playerProfil.user.doneTutorials, t.id) >= 0).ForEach(t => t.Finished = true);

        IABossEventUpdater.CheckPlayerPrefs();

        // The restore result is only logged by OnFightSymbolSequenceRestored; it adds no slot to
        // the progress count.
        GameManager.instance.fightSymbolSequences.Restore(true, OnFightSymbolSequenceRestored);

        //Check user's friends
        if (!string.IsNullOrEmpty(GameManager.instance.playerProfil.user.fbId))
        {
            FaceBookManager.instance.ParseUserFriends();
        }

        if (gcm != null)
        {
            RestIO.instance.gcmID = gcm.GetGCMID();
        }
        // Copies the token only when it is not the empty string.
        if (GplayManager.instance.tokenId != string.Empty)
        {
            GameManager.instance.playerProfil.user.tokenId = GplayManager.instance.tokenId;
        }
        // Hidden after all requests are sent; loading continues in UpdateSOCallback as the replies
        // arrive.
        restorePopUp.SetTrigger("Hide");
    }



    private void OnFightSymbolSequenceRestored(SaveManager.SaveStatus status, string message, object userState)
    {
        Debug.Log("OnFightSymbolSequenceRestored : Status :" + status + " Message : " + message);
    }

    private void friendsCallback(object obj, System.Exception error, object userState)
	{
		// Starts SignalR whatever the friends reply held, error included, then counts the reply
		// with the same userState.
		HubClient.instance.StartSignalR();
        UpdateSOCallback(null,null,userState);

	}

    /// <summary>
    /// Counts replies without looking at the error, so a failed refresh still moves the bar and can
    /// still finish the load.
    /// </summary>
    public void UpdateSOCallback(object obj, System.Exception error, object userState)
    {
        ++_updateSOIterator;
        // Fraction of replies received, from 0 to 1: with 12 expected, the third reply gives 300 /
        // 12 / 100 = 0.25.
        var percent = ((float) (_updateSOIterator*100))/(updateActions.Count)/100f;
        progressBar.Init(new ProgressValue {min = 0, max = 1, current = percent, last = percent});
        // The scene switch starts as soon as the count matches; the follow-up checks below still
        // run on that same call.
        if (_updateSOIterator == updateActions.Count)
        {
            SmoothSceneLoader.SwitchToScene("Main Menu", tutorialCallback);
        }

        if (userState is string && (string) userState == "smith")
        {
            // The server time is fetched only once the smith data has come back, and its reply
            // only creates the smith timers.
            BKTimerManager.GetTimeFromServer(GetTimeFromServerCallback);
        }

        if (userState is string && (string)userState == "userweapons" && GameManager.instance.playerProfil.user.regenWeapon == false)
        {
            // Its reply comes back through UpdateSOCallback and fills the null slot reserved in
            // ConnectPlayer.
            GameManager.instance.userWeapons.SetUserEquipmentsRarity(UpdateSOCallback);
        }

        if (userState is string && (string) userState == "usershields" && GameManager.instance.playerProfil.user.regenShield == false)
        {
            GameManager.instance.userShields.SetUserEquipmentsRarity(UpdateSOCallback);
        }
    }

    private void GetTimeFromServerCallback(DateTime time)
    {
        // The received time is not used here; only the timer creation is triggered.
        GameManager.instance.smith.CreateTimers(); 
    }
}
