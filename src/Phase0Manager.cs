/*
 * Runs the pre-fight lobby. It starts the search for an opponent: online matchmaking, a friend's
 * invitation, a boss event, a scripted AI fight or a tutorial AI. Each frame it then counts down
 * its timers, and once both fighters are ready it moves them into the fight scene. Start
 * subscribes to the connection manager's found and disconnected events; found arms the ready lock,
 * and disconnected resets the lobby and searches again. Update drives three countdowns, and the AI
 * and ready-lock timers are parked at -1. DestroyAll tears down the persistent fight objects and
 * event subscriptions before any return to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using IALogic;
using System;

public class Phase0Manager : MonoBehaviour {

    /// <summary>
    /// Set in Awake and cleared in OnDestroy; Player2Mgr reaches the lobby through it to hide
    /// loading, check IsIA and report a found opponent.
    /// </summary>
    public static Phase0Manager instance = null;

    public PlayerProfil playerProfile;
    public GameObject eventSystem;
    private PopUpInfo loadPopUp;

    public GameObject iaEasyPrefab;
    public GameObject iaTutoPrefab;

    /// <summary>
    /// Only half of this value is used, in the tutorial branch of StartSearchOpponent; for example
    /// 5 gives a 2.5 second wait before the AI is met.
    /// </summary>
    public float offlineAITimeOut = 5f;
    /// <summary>
    /// Seconds of matchmaking before an AI opponent is met instead; re-armed after an opponent
    /// disconnects.
    /// </summary>
    public float onlineAITimeOut = 30f;
    /// <summary>
    /// Also the divisor for the bar fill; with 30 and 15 seconds left, the bar is half full.
    /// </summary>
    public int friendJoinTimeout = 30;

    public float waitTimeFight = 3f;

    /// <summary>
    /// Counts down in Update only while positive; on reaching zero it is parked at -1 and MeetIA is
    /// called, so it fires once per arming. Setting it to 0 or -1 switches it off.
    /// </summary>
    private float _lauchIATimeout;

    /// <summary>
    /// Each SetReady call that changes a fighter's state moves this count up or down; two ready
    /// fighters start the fight.
    /// </summary>
    private int _readyCount;
    private bool[] _playersReady = new bool[2];

    public Button backButton;

    public int readyLockTimeout;
    /// <summary>
    /// Armed from readyLockTimeout when an opponent is found; when it runs out, the local Player1
    /// is made ready here and over the network.
    /// </summary>
    private float _readyCurrentLockTimeout;

    /// <summary>
    /// Decremented only while the timeout bar's parent is active, so hiding the bar freezes it
    /// without resetting it.
    /// </summary>
    private float _currentFriendJoinTimeout;
    public Image timeoutBar;

    public GameObject versus;

    public GameObject darkSpiritCanvasGO;
    public Image darkSpiritSkin;

    private bool _isIA;

    public bool IsIA
    {
        get
        {
            return _isIA;
        }
    }

    void Awake()
    {
        instance = this;

        // Update skips any timer whose value is -1, so these start idle until a search or an
        // opponent arms them.
        _lauchIATimeout = -1;
        _readyCurrentLockTimeout = -1;
        _currentFriendJoinTimeout = -1;
    }

	// Use this for initialization
	IEnumerator Start ()
    {
        // Both handlers are removed again in DestroyAll and in OnDestroy.
        PhotonConnectionManager.instance.playerDisconnected += OnOpponentDisconnected;
        PhotonConnectionManager.instance.playerFinded += OnOpponentFinded;

        // The back button is off during the tutorial, and the &= turns it off for boss events as
        // well; it is on only when neither applies.
        backButton.interactable = !TutorialManager.IsPresent;
        backButton.interactable &= !(GameMode.FightMode == GameMode.Mode.BossEvent);

        yield return new WaitForEndOfFrame();
    }

    void Update()
    {
        // The check requires a positive value, so both 0 and -1 leave the AI fallback idle.
        if(_lauchIATimeout > 0)
        {
            _lauchIATimeout -= Time.deltaTime;

            if(_lauchIATimeout <= 0)
            {
                _lauchIATimeout = -1;
                PhotonConnectionManager.instance.MeetIA(OnIAMeeted);
            }
        }

        // When the lock expires it is set to -1 first so it fires once. SetReady ignores the call
        // if Player1 is already ready.
        if(_readyCurrentLockTimeout > 0 && _readyCurrentLockTimeout != -1)
        {
            _readyCurrentLockTimeout -= Time.deltaTime;

            if(_readyCurrentLockTimeout <= 0)
            {
                _readyCurrentLockTimeout = -1;
                SetReady(true, Player.Player1);
                PhotonGameNetwork.instance.SendReadyChanged(true, false);
            }
        }

        // The bar's parent being active is what runs the friend-join countdown; OnOpponentFinded
        // hides it, which stops the countdown.
        if(timeoutBar.transform.parent.gameObject.activeSelf)
        {
            _currentFriendJoinTimeout -= Time.deltaTime;

            timeoutBar.fillAmount = _currentFriendJoinTimeout / friendJoinTimeout;

            // On expiry the bar is hidden, fight objects and the connection are torn down, and the
            // main menu is loaded. Its callback reopens the arena, refunds one energy and shows a
            // timeout pop-up; ReturnArena does the same without the pop-up.
            if(_currentFriendJoinTimeout <= 0)
            {
                _currentFriendJoinTimeout = -1;

                timeoutBar.transform.parent.gameObject.SetActive(false);

                DestroyAll();

                SceneLoader.LoadSceneStatic("Main Menu", (userState) =>
                {
                    PhasePre0Manager.P4AskArena = true;
                    MenusNavigator.ChangeStateStatic(MenuHolder.Menus.Arena);

                    EnergyMgr.instance.AddEnergy(1);

                    PopUpManager.Instance.Show(PopUpManager.PopUpType.Information, TranslationManager.GetTranslationStatic("FriendTimeoutMessage", "PopUpFriendTimeout"), TranslationManager.GetTranslationStatic("FriendTimeoutTitle", "PopUpFriendTimeout"));
                }, 0.1f, null);
            }
        }
    }

    public void DestroyAll()
    {
        // The persistent Player2Mgr and bot objects are destroyed and their statics nulled, so the
        // next Player2Mgr Awake sees no instance. Handlers are removed before the connection
        // manager itself is destroyed.
        GameManager.instance.destroyAfterLoad = true;

        if (Player2Mgr.instance != null)
        {
            Destroy(Player2Mgr.instance.gameObject);
            Player2Mgr.instance = null;
        }

        if (BaseBot.baseInstance != null)
        {
            Destroy(BaseBot.baseInstance.gameObject);
            BaseBot.baseInstance = null;
        }

        PhotonConnectionManager.instance.playerFinded -= OnOpponentFinded;
        PhotonConnectionManager.instance.playerDisconnected -= OnOpponentDisconnected;

        PhotonConnectionManager.Destroy();
    }

	/// <summary>
	/// Marks the fight as AI, so Player2Mgr.RaiseJoined does not call OnOpponentFinded. It leaves
	/// the network session, then starts the bot either with the AI the tutorial asks for or with a
	/// profile from the display rules.
	/// </summary>
	public void OnIAMeeted()
    {
        _isIA = true;
        PhotonConnectionManager.instance.Quit();

        if(TutorialManager.TutorialQuestion("NeedSpecificAI") && BaseBot.baseInstance != null)
        {
            BaseBot.baseInstance.StartBot((int)TutorialManager.TutorialGetValue("GetAI"));
        }
        else
        {
            IADisplayRule rule = GameManager.instance.iaDisplayRules.GetIAProfil();
            BaseBot.baseInstance.StartBot(rule.iaProfilId, rule);
        }
    }

    /// <summary>
    /// The tutorial path only arms the AI timer. Otherwise a positive bossEventID picks the boss
    /// path, a negative hostID picks matchmaking or the scripted AI event, and any other hostID
    /// joins a friend's room. For example, the defaults (-1, -1) take the matchmaking path.
    /// </summary>
    public void StartSearchOpponent(int hostID = -1, int bossEventID = -1)
    {
        bool tuto = TutorialManager.TutorialQuestion("NeedSpecificAI");

        if (!tuto)
        {
            // Adds the boss rule component to the bot, sets it up from rule 1 and registers the
            // entry; the bot starts only in SetEntryCallback once the entry succeeds.
            if (bossEventID > 0)
            {
                BossEvent bossEvent = GameManager.instance.bossEvents.boss;

                if (bossEvent != null)
                {
                    BossEventRuleComponent bossRule = BaseBot.baseInstance.gameObject.AddComponent<BossEventRuleComponent>();
                    BossEventRule rule = GameManager.instance.bossEventRules.GetFromId(1);

                    if (rule != null)
                    {
                        bossRule.Setup(rule.GetBossEventRule());

                        GameManager.instance.bossEvents.SetEntry(SetEntryCallback, null);
                    }
                }
            }
            else if (hostID < 0)
            {
                bool drawn = false;

                // The scripted AI event fires only when the stored counter exists and is zero or
                // below. It shows the dark spirit, starts the bot and sets drawn, so matchmaking
                // is skipped.
                if (PlayerPrefs.HasKey("IAEventFight") && PlayerPrefs.GetInt("IAEventFight") <= 0)
                {
                    IADisplayRule rule = GameManager.instance.iaBossDisplayRules.GetIAProfil();

                    if(rule != null)
                    {
                        BTProfil profil = BaseBot.baseInstance.profils.GetFromId(rule.iaProfilId);
                        Spirit spirit = GameManager.instance.spirits.GetFromId((int)profil.spiritId.GetValue());

                        if (spirit != null)
                        {
                            darkSpiritSkin.sprite = spirit.GetSkin(string.Empty);
                        }

                        darkSpiritCanvasGO.SetActive(true);

                        BaseBot.baseInstance.StartBot(rule.iaProfilId, rule);
                        drawn = true;
                        PhotonConnectionManager.instance.MeetIA(null);
                        TutorialAsker.LaunchTutorial(10);
                        Debug.Log("<color=lime>IAEvent triggered. " + rule.name + " finded.</color>");
                    }
                }
                else
                {
                    Debug.Log("<color=lime>Fight number before IAEvent : " + PlayerPrefs.GetInt("IAEventFight") + ".</color>");
                }

                // Reached when the counter is missing or positive, or when no AI rule was found.
                if (!drawn)
                {
                    PhotonConnectionManager.StartMatchmaking(playerProfile.user.level.Level);
                    _lauchIATimeout = onlineAITimeOut;
                }
            }
            else
            {
                // Starts the friend-join countdown and shows its bar; setting the AI timer to 0
                // keeps the AI fallback off while waiting for the friend.
                PhotonConnectionManager.StartRoomFromInvitation((UInt32)hostID);
                _currentFriendJoinTimeout = friendJoinTimeout;
                timeoutBar.transform.parent.gameObject.SetActive(true);
                _lauchIATimeout = 0;
            }
            
            // Stored for every non-tutorial path, so OnOpponentDisconnected can reopen the same
            // invitation room when the host ID is positive.
            Player2Mgr.instance.hostID = hostID;
        }
        else if(tuto)
        {
            _lauchIATimeout = offlineAITimeOut / 2;
        }
    }

    /// <summary>
    /// On success it starts the bot with the boss AI profile and meets the AI; on any error it
    /// shows a network error pop-up and starts no bot.
    /// </summary>
    private void SetEntryCallback(object obj, Exception error, object userstate)
    {
        if(error == null)
        {
            BaseBot.baseInstance.StartBot(GameManager.instance.bossEvents.GetAIProfil());

            PhotonConnectionManager.instance.MeetIA(null);
            
            TutorialAsker.LaunchTutorial(10);
            Debug.Log("<color=lime>IAEvent triggered. boss finded.</color>");

            return;
        }

        PopUpManager.Instance.Show(PopUpManager.PopUpType.Information, TranslationManager.GetTranslationStatic("TryLaterMessage", "Errors"), TranslationManager.GetTranslationStatic("NetworkErrorTitle", "Errors"));
    }

    public void HideLoading()
    {
        if(loadPopUp != null)
        {
            loadPopUp.Hide();
        }
    }

    /// <summary>
    /// Called through Invoke after waitTimeFight once both fighters are ready. LoadUserData runs as
    /// the scene's data action, and the callback starts the intro and the bots after the fight
    /// scene loads.
    /// </summary>
    public void SwitchToFight()
    {
        playerProfile.user.partyTry = 0;

        Action dataAction = Player2Mgr.LoadUserData;

        SmoothSceneLoader.SwitchToScene("SystemFight", (userState) =>
        {
            FightSystemUI.instance.LaunchIntro();

            BaseBot.baseInstance.StartBehaviour();
            if (MainBot.mainInstance != null)
            {
                MainBot.mainInstance.StartBehaviour();
            }
        }, 0, null, dataAction);
    }

    public void ReturnArena()
    {
        DestroyAll();
        
        SceneLoader.LoadSceneStatic("Main Menu", (userState) =>
        {
            PhasePre0Manager.P4AskArena = true;
            MenusNavigator.ChangeStateStatic(MenuHolder.Menus.Arena);

            EnergyMgr.instance.AddEnergy(1);
        }, 0.1f, null);
    }

    /// <summary>
    /// The Player value is cast to an index into the two-slot array. Starting with nothing ready,
    /// SetReady(true, Player1) gives a count of 1, and SetReady(true, Player2) then gives 2, which
    /// shows versus and schedules the fight.
    /// </summary>
    public void SetReady(bool ready, Player player)
    {
        // A fighter counts once, e.g. when the ready lock forces a player who is already ready.
        if (_playersReady[(int)player] == ready)
            return;
        _playersReady[(int)player] = ready;

        if (ready)
            _readyCount++;
        else
            _readyCount--;
        
        // Ready count only rises toward here from SetReady(true) calls; a fall below 2 after this
        // point does not cancel the pending Invoke (the opponent leaving does).
        if(_readyCount >= 2)
        {
            _readyCurrentLockTimeout = -1;
            versus.SetActive(true);
            Invoke("SwitchToFight", waitTimeFight);
        }
    }

    void OnOpponentDisconnected()
    {
        // Reacts only while the Phase0 scene is active. A positive host ID reopens the invitation
        // room with the bar shown; any other value restarts matchmaking with the AI fallback
        // armed.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Phase0")
        {
            Player2Mgr.instance.HideAnimation();

            // The ready lock, the ready states and a fight about to start were this opponent's;
            // the next one starts anew.
            _readyCurrentLockTimeout = -1;
            _readyCount = 0;
            _playersReady = new bool[2];
            CancelInvoke("SwitchToFight");
            versus.SetActive(false);

            if (Player2Mgr.instance.hostID > 0)
            {
                timeoutBar.transform.parent.gameObject.SetActive(true);

                PhotonConnectionManager.StartRoomFromInvitation((UInt32)Player2Mgr.instance.hostID);

                backButton.interactable = true;
            }
            else
            {
                PhotonConnectionManager.StartMatchmaking(playerProfile.user.level.Level);
                _lauchIATimeout = onlineAITimeOut;

                backButton.interactable = true;
            }
        }
    }

    /// <summary>
    /// Disables back, arms the ready lock, and stops both the AI fallback and the friend-join
    /// countdown.
    /// </summary>
    public void OnOpponentFinded()
    {
        SoundManager.PlayFX(SoundManager.FXSound.OpponentFound);

        backButton.interactable = false;

        _readyCurrentLockTimeout = readyLockTimeout;
        _lauchIATimeout = -1;
        timeoutBar.transform.parent.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        // Checks first, since DestroyAll may already have destroyed the connection manager.
        if(PhotonConnectionManager.instance != null)
        {
            PhotonConnectionManager.instance.playerFinded -= OnOpponentFinded;
            PhotonConnectionManager.instance.playerDisconnected -= OnOpponentDisconnected;
        }

        instance = null;
        playerProfile = null;
        eventSystem = null;
        loadPopUp = null;
        iaEasyPrefab = null;
        iaTutoPrefab = null;
        backButton = null;
        timeoutBar = null;
        darkSpiritSkin = null;
        versus = null;
        darkSpiritCanvasGO = null;
    }
}
