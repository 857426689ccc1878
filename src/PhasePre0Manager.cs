/*
 * Runs a pre-battle menu through a small state machine. ChangeState runs the Exit step of the
 * current state and then the Enter step of the new one, and OnUpdate passes an Update step every
 * frame. OnEnter resets the menu to Initial, clears the invitation fields and builds the
 * sub-screens. It can then jump straight to the arena, a boss event or the boss event screen,
 * depending on the previous menu, the previous scene and the static flags. Starting a fight goes
 * OnStartClick, then the energy check or spend, StartGame, the StartGame state, a commit of the
 * spirit and profile, and SaveCallBack, which loads the "Phase0" scene with hostID and eventId.
 * The static entry points act on the instance stored by InitHolder and do nothing when none is
 * set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PhasePre0Manager : MenuHolder
{
    /// <summary>
    /// None is the starting value of _currentState and has no case in UpdateStateMachine, so
    /// leaving it runs nothing; Friends and Training have only empty handlers.
    /// </summary>
    public enum PhasePre0State
    {
        Initial,
        Arena,
        JinraisSelection,
        Friends,
        Training,
        StartGame,
        Ranking,
        BossEvent,
        None
    }

    /// <summary>
    /// Phase passed to UpdateStateMachine: Enter and Exit come from ChangeState, Update comes from
    /// OnUpdate every frame.
    /// </summary>
    private enum Step
    {
        Enter,
        Update,
        Exit
    }

    // Referencies
    [Space(10)]
    public SpiritBank spiritbank;
    public EquipmentRarityColors jinraiColors;

    // Game Object
    public static bool P4AskBossEvent;//if back from event
    public GameObject arena;
    private PhasePre0SpiritSelection _arenaScript;

    public GameObject jinraiSelector;
    private PhasePre0JinraisSelection _jinraiSelectorScript;

    public GameObject initial;
    public GameObject rank;
    public GameObject bossEvent;

    public Canvas mainCanvas;

    /// <summary>
    /// Taken from the player profile in StartDisplay and handed to the arena script before that
    /// script builds its screen.
    /// </summary>
    private UserNetwork _user;

    // UI Element
    public Image blackscreen;

    public Button arenaBackButton;

    public Image currentSpiritSkin;
    public Text currentSpiritName;

    public Button manageSpiritButton;

    [Header("Jinrais")]
    public RectTransform emptyJinraiWarning;

    public RectTransform[] jinraisAnchors;

    public Button startButton;
    public Text startButtonText;

    // Getters/Setters
    public int currentSpiritId = -1;
    /// <summary>
    /// Both ids are -1 until a list entry calls ChangeCurrentSpirit; currentSpiritId picks the
    /// spirit whose slots are rebuilt, checked and committed at start.
    /// </summary>
    public int currentSpiritUserId = -1;

    // Member vars
    private PhasePre0State _currentState = PhasePre0State.None; // Current state

    /// <summary>
    /// Slot asked for by OpenJinraisSelector; the JinraisSelection Enter step uses it once and sets
    /// it back to -1, so a later entry links nothing.
    /// </summary>
    private int _jinraiToFill = -1;

    public GameObject statsParent; //to hide the stat polygon
    public PolygonStat polygonStat;

    /// <summary>
    /// While true and the timer is positive, OnUpdate counts down and starts the fight by itself
    /// when it reaches zero.
    /// </summary>
    public bool isFromInvitation;

    /// <summary>
    /// Copied into timerBeforeP0 by OpenFromInvitation; OpenAsUsual and ResetAsUsual set the timer
    /// to 0, which stops the countdown.
    /// </summary>
    public float timeOutBeforeP0 = 10; // Seconds
    public float timerBeforeP0;

    /// <summary>
    /// Set by OnAdViewed so that ClosePopupEnergyCallback does not cancel the invitation after an
    /// ad; ResetAsUsual clears it on each OnEnter.
    /// </summary>
    private bool _adViewed;

    /// <summary>
    /// -1 means no invitation. A value of 0 or more turns on the cancel notifications and is sent
    /// to Phase0 as the first int; OnStartClick also passes hostID &lt;= 0 to CheckMaxEnergy.
    /// </summary>
    public int hostID = -1;
    public int friendID = -1;

    public GameObject eventButton;
    /// <summary>
    /// -1 for a plain arena fight; OpenEvent and OnEntryAdded set it to the boss id, and it is sent
    /// to Phase0 as the second int.
    /// </summary>
    public int eventId = -1;

    [Header("Tutorial Purpose")]
    public Button initialBackButton;
    public Button rankButton;
    public Button trainningButton;
    public Button bossMode;
    /// <summary>
    /// Starts as an empty array so SetInteractableJinraiButtons loops zero times when nothing is
    /// assigned.
    /// </summary>
    public Button[] jinraiButtons = new Button[0];

    // Background changer
    public Image background;
    public Sprite bgBossEvent;
    public Sprite bgAreana;
    /// <summary>
    /// Another trigger for opening the arena directly in StartDisplay; the Arena Enter step clears
    /// it.
    /// </summary>
    public static bool P4AskArena = false;

    // Singleton
    private static PhasePre0Manager _instance;

    /// <summary>
    /// Set by StartStaticGame. On the next OnEnter it makes the menu start at once, and
    /// OnStartClick then starts without spending energy and clears the flag.
    /// </summary>
    private bool _dontUseEnergy;

    /// <summary>
    /// Stores this object as the instance used by all static entry points, so those calls only work
    /// after the navigator has initialised this holder.
    /// </summary>
    public override void InitHolder(MenusNavigator navigator)
    {
        base.InitHolder(navigator);

        _instance = this;
    }

    #region Calls
    /// <summary>
    /// Only arms the flag; the fight actually starts in the next OnEnter or OnStartClick.
    /// </summary>
    public static void StartStaticGame()
    {
        if (_instance != null)
        {
            _instance._dontUseEnergy = true;
        }
    }

    /// <summary>
    /// The order matters. Setting None first means ChangeState runs no Exit step left over from a
    /// previous visit. ResetAsUsual then clears invitation data, and StartDisplay may switch to
    /// another state. An armed _dontUseEnergy starts the fight last.
    /// </summary>
    protected override void OnEnter()
    {
        RessourcesMgr.SelectResource(RessourcesDisplay.RessourceType.BattlePoint);
        if (PhotonConnectionManager.instance != null)
        {
            PhotonConnectionManager.CleanNetwork();
        }

        GameMode.FightMode = GameMode.Mode.Arena;

        _currentState = PhasePre0State.None;
        ChangeState(PhasePre0State.Initial);

        ResetAsUsual();

        StartDisplay();

        if (_dontUseEnergy)
        {
            OnStartClick();
        }
    }

    protected override void OnUpdate()
    {
        // Example: timeOutBeforeP0 is 10, so after 0.3 s the timer is 9.7 and the label shows 10.
        // Once the timer is at or below 0 the outer test fails, so OnStartClick is called only
        // once.
        if (isFromInvitation && timerBeforeP0 > 0)
        {
            timerBeforeP0 -= Time.deltaTime;
            startButtonText.text = "" + Mathf.CeilToInt(timerBeforeP0);

            // If no answer                
            if (timerBeforeP0 <= 0)
            {
                startButtonText.text = TranslationManager.GetTranslationStatic("Starting", "Arena");
                OnStartClick();
            }
        }

        UpdateStateMachine(_currentState, Step.Update);
    }

    protected override void OnExit()
    {
        Deinit();
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Must run before any Arena or JinraisSelection Enter step, because those use the two scripts
    /// fetched here; the Initial state entered earlier in OnEnter does not use them.
    /// </summary>
    private void StartDisplay()
    {
        _user = GameManager.instance.playerProfil.user;

        jinraiSelector.SetActive(false);
        _jinraiSelectorScript = jinraiSelector.GetComponent<PhasePre0JinraisSelection>();

        statsParent.SetActive(false);
        arena.SetActive(false);
        _arenaScript = arena.GetComponent<PhasePre0SpiritSelection>();
        _arenaScript.user = _user;
        _arenaScript.CreateArenaScreen();

        GC.Collect();
        Resources.UnloadUnusedAssets();

        Menus previousMenu = Navigator.GetPreviousStateHistoryIgnored();
        string previousScene = SceneLoader.GetPreviousSceneName();

        // Any one of these conditions opens a screen directly. eventId takes precedence over
        // P4AskBossEvent, which takes precedence over the arena.
        bool openDirectly = previousMenu == Menus.Tower;
        openDirectly |= previousMenu == Menus.Shop;
        openDirectly |= P4AskArena;
        openDirectly |= P4AskBossEvent;
        openDirectly |= previousScene == "Loading";

        if (openDirectly)
        {
            if (eventId != -1)
            {
                // FightMode is set before OpenEvent because the Arena Enter step chooses the boss
                // event background from it.
                GameMode.FightMode = GameMode.Mode.BossEvent;
                OpenEvent();
            }
            else if (P4AskBossEvent)
            {
                OpenBossEvent();
            }
            else
            {
                OpenArena();
            }
        }
    }

    /// <summary>
    /// Relies on StartDisplay having fetched both scripts during OnEnter.
    /// </summary>
    private void Deinit()
    {
        _jinraiSelectorScript.Deinit();
        _arenaScript.Deinit();
    }

    /// <summary>
    /// Called from another scene to set an invitation
    /// Must be called right after the scene begin.
    /// </summary>
    /// <param name="hostID"></param>
    public static void OpenFromInvitation(int hostID, int friendID = -1)
    {
        if (_instance == null)
            return;

        // Manage and start are disabled, so with an invitation the fight starts only when the
        // OnUpdate countdown runs out.
        _instance.isFromInvitation = true;
        _instance.manageSpiritButton.interactable = false;
        _instance.startButton.interactable = false;

        _instance.timerBeforeP0 = _instance.timeOutBeforeP0;
        _instance.hostID = hostID;
        _instance.friendID = friendID;

        _instance.OpenArena();
    }

    /// <summary>
    /// Called from score or trainning menu to do a new P0
    /// </summary>
    public static void OpenAsUsual()
    {
        if (_instance == null)
            return;

        // Unlike ResetAsUsual, this also clears friendID and switches to the arena.
        _instance.isFromInvitation = false;
        _instance.manageSpiritButton.interactable = true;
        _instance.startButton.interactable = true;

        _instance.timerBeforeP0 = 0;
        _instance.hostID = -1;
        _instance.friendID = -1;
        _instance.startButtonText.text = TranslationManager.GetTranslationStatic("Start", "Arena");

        _instance.OpenArena();
    }

    /// <summary>
    /// Resets the menu to its usual, non-invitation state
    /// </summary>
    private void ResetAsUsual()
    {
        // Leaves friendID and the current state as they are; it is used by OnEnter and by
        // CancelInvitation(false).
        _instance.isFromInvitation = false;
        _instance.manageSpiritButton.interactable = true;
        _instance.startButton.interactable = true;

        _instance.timerBeforeP0 = 0;
        _instance.hostID = -1;

        _adViewed = false;

        _instance.startButtonText.text = TranslationManager.GetTranslationStatic("Start", "Arena");
    }

    /// <summary>
    /// Called in cliking fill slot linkslot buttton. Slot = 0 if first
    /// </summary>
    /// <param name="slotToFill"></param>
    public void OpenJinraisSelector(int slotToFill)
    {
        // The slot is stored before the state change because the JinraisSelection Enter step reads
        // it.
        _jinraiToFill = slotToFill;

        ChangeState(PhasePre0State.JinraisSelection);
    }

    /// <summary>
    /// Called on Ok and Cancel, in jinrai selector menu
    /// </summary>
    /// <param name="ok"></param>
    public void CloseJinraisSelector(bool ok)
    {
        // On cancel the selector is restored before ChangeState, because the JinraisSelection Exit
        // step commits whatever the selector holds in jinRaiChosen.
        if (!ok)
        {
            _jinraiSelectorScript.RestoreJinRai();
        }

        ChangeState(PhasePre0State.Arena);
    }

    public void OnManageClick()
    {
        // When the user returns from Tower, StartDisplay sees Tower as the previous menu and opens
        // the arena directly.
        Navigator.ChangeState(Menus.Tower, true);
    }

    public void BackToMainMenu()
    {
        // The friend is notified only when an invitation host is set and a friend id is known.
        if (hostID >= 0 && RestIO.instance != null && friendID != -1)
        {
            RestIO.instance.hubClient.NotifyFriendDuelCanceled(friendID);
        }
        Navigator.ChangeState(Menus.MainMenu, true);
    }

    public void OnHelpClick()
    {
        Debug.Log("Show Help To Do");
    }

    public void OpenArena()
    {
        // Clearing eventId makes the next start send -1 to Phase0 as the event.
        GameMode.FightMode = GameMode.Mode.Arena;
        eventId = -1;
        ChangeState(PhasePre0State.Arena);
    }

    public void OpenEvent()
    {
        // With an entry available it goes straight to the arena with the boss id. Otherwise it
        // shows a popup for missing gems, whose exchange result arrives in popup_OnExchange.
        if (GameManager.instance.bossEvents.GetEntry() > 0)
        {
            bossEvent.SetActive(false);
            eventId = GameManager.instance.bossEvents.boss.id;
            ChangeState(PhasePre0State.Arena);
        }
        else
        {
            PopUpUseRessources popup = PopUpManager.Instance.Show(PopUpManager.PopUpType.UseRessources, TranslationManager.GetTranslationStatic("NoEntry", "BossMode")
                                                                                                    , TranslationManager.GetTranslationStatic("Title", "PopUpUseMultiRessources")) as PopUpUseRessources;

            popup.SetMissingRessources(2, Currencies.Currency.Gems, false);
            popup.OnExchange += popup_OnExchange;
        }
    }
    void popup_OnExchange(bool success, int ressourceCount, Currencies.Currency currencyType)
    {
        // On a successful exchange it asks for an entry; the result comes back in OnEntryAdded.
        if (success)
        {
            GameManager.instance.bossEvents.AddEntry(OnEntryAdded);
        }
    }
    /// <summary>
    /// Success does the same as OpenEvent's first branch. On error, a yes/no popup lets the user
    /// request the entry again, and that can repeat for as long as the user answers yes.
    /// </summary>
    void OnEntryAdded(object obj, Exception error, object userState)
    {
        if (error == null)
        {
            bossEvent.SetActive(false);
            eventId = GameManager.instance.bossEvents.boss.id;
            ChangeState(PhasePre0State.Arena);
        }
        else
        {

            PopUpYesNo yesNoPopup = PopUpManager.Instance.Show(PopUpManager.PopUpType.YesNo, TranslationManager.GetTranslationStatic("RetryMessage", "Errors"),
                                                                                              TranslationManager.GetTranslationStatic("NetworkErrorTitle", "Errors")) as PopUpYesNo;
            yesNoPopup.OnClickedHandler += EntryNetworkErrorPopup_OnClickedHandler;
        }
    }

    void EntryNetworkErrorPopup_OnClickedHandler(bool isYes, object userState = null)
    {
        if (isYes)
        {
            GameManager.instance.bossEvents.AddEntry(OnEntryAdded);
        }
    }


    /// <summary>
    /// Only resets the background to the arena sprite; it does not change state.
    /// </summary>
    public void OpenFriendDuel()
    {
        background.sprite = bgAreana;
    }

    /// <summary>
    /// Goes to Initial first. CancelInvitation(false) then resets the invitation fields, but only
    /// when hostID is 0 or more.
    /// </summary>
    public void CloseArena()
    {
        background.sprite = bgAreana;
        ChangeState(PhasePre0State.Initial);
        CancelInvitation(false);
    }

    public void OpenRank()
    {
        ChangeState(PhasePre0State.Ranking);
    }

    public void OpenBossEvent()
    {
        // Calls UpdateSO with two nulls, then sets the mode so later screens use the boss event
        // background.
        GameManager.instance.bossEvents.UpdateSO(null, null);
        GameMode.FightMode = GameMode.Mode.BossEvent;
        ChangeState(PhasePre0State.BossEvent);
    }

    public void CloseRank()
    {
        ChangeState(PhasePre0State.Initial);
    }

    /// <summary>
    /// Called after viewin intersticial ad
    /// </summary>
    private void OnAdViewed()
    {
        // The flag is set before OnStartClick so that closing the energy popup afterwards does not
        // cancel the invitation.
        _adViewed = true;
        OnStartClick();
    }

    /// <summary>
    /// In a tutorial the fight starts without any energy check. Otherwise the ad and close
    /// callbacks are passed to CheckMaxEnergy and drive the next step, and nothing happens here
    /// when it returns false and _dontUseEnergy is false.
    /// </summary>
    public void OnStartClick()
    {
        if (TutorialManager.IsPresent)
        {
            StartGame(true);
            return;
        }

        PopUpEnergy.OnEnergyRefill adCallback = OnAdViewed;

        // Trigger Popup
        if (EnergyMgr.CheckMaxEnergy(true, adCallback, hostID <= 0, ClosePopupEnergyCallback) && _dontUseEnergy == false)
        {
            // Disabled until the energy spend reports back, so repeated clicks cannot spend twice;
            // StartGame enables it again on failure.
            startButton.interactable = false;

            EnergyMgr.instance.SpendEnergy(1, StartGame);
        }
        else if (_dontUseEnergy == true)
        {
            StartGame(true);
            _dontUseEnergy = false;
        }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Returns the first unlocked, empty slot (1 to 3) while the user owns more usable items than
    /// the spirit has filled; otherwise -1. Usable means matching the spirit's spiritId or -1;
    /// owned means present in JinraisCodex. Example: 2 owned, slot 1 filled, slots 2 and 3 at 0, so
    /// nbFill is 1 &lt; 2 and slot 2 is returned if unlocked.
    /// </summary>
    private int UserFilledJinrai()
    {
        int slot = -1;
        UserSpirit spirit = GameManager.instance.userSpirits.GetFromId(currentSpiritId);
        // With a null spirit the predicate is always false, so the array is empty and the method
        // returns -1.
        JinRai[] jinrais = GameManager.instance.JinraisItems.list.FindAll(j => spirit != null && (j.spiritId == spirit.spiritId || j.spiritId == -1)).ToArray();
        bool isPresent = false;
        int nbUserJinrai = 0;
        if (jinrais != null && jinrais.Length > 0)
        {
            int jIndex = 0;
            do
            {
                isPresent = GameManager.instance.JinraisCodex.list.Find(uj => uj.jinRaiId == jinrais[jIndex].id) != null;
                if (isPresent == true)
                {
                    nbUserJinrai++;
                }
                jIndex++;
            } while (jIndex < jinrais.Length);
        }

        if (spirit != null)
        {
            if (nbUserJinrai > 0)
            {
                int nbFill = (spirit.jinraiIdSlot1 > 0 ? 1 : 0);
                nbFill += (spirit.jinraiIdSlot2 > 0 ? 1 : 0);
                nbFill += (spirit.jinraiIdSlot3 > 0 ? 1 : 0);
                // jinraiLocker indices 0, 1 and 2 belong to slots 1, 2 and 3.
                if (_jinraiSelectorScript.jinraiLocker[0].IsLock == false && spirit.jinraiIdSlot1 <= 0 && nbFill < nbUserJinrai)
                    slot = 1;
                else if (_jinraiSelectorScript.jinraiLocker[1].IsLock == false && spirit.jinraiIdSlot2 <= 0 && nbFill < nbUserJinrai)
                    slot = 2;
                else if (_jinraiSelectorScript.jinraiLocker[2].IsLock == false && spirit.jinraiIdSlot3 <= 0 && nbFill < nbUserJinrai)
                    slot = 3;
            }
        }

        return slot;
    }

    private void CheckFilledJinrai()
    {
        int slot = UserFilledJinrai();
        if (slot != -1)
        {
            if (slot == 1)
            {
                // Slot n uses anchor n-1.
                emptyJinraiWarning.transform.SetParent(jinraisAnchors[0].transform);
            }
            if (slot == 2)
            {
                emptyJinraiWarning.transform.SetParent(jinraisAnchors[1].transform);
            }
            if (slot == 3)
            {
                emptyJinraiWarning.transform.SetParent(jinraisAnchors[2].transform);
            }
            // Position, rotation and scale are reset after reparenting so the warning sits exactly
            // on the new anchor, whatever transform it had before.
            emptyJinraiWarning.anchoredPosition3D = Vector3.zero;
            emptyJinraiWarning.localRotation = Quaternion.Euler(Vector3.zero);
            emptyJinraiWarning.localScale = Vector3.one;
            emptyJinraiWarning.gameObject.SetActive(true);
        }
        else
        {
            emptyJinraiWarning.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Callback for SpendEnergy, and also called directly with true on paths that skip energy.
    /// </summary>
    private void StartGame(bool success)
    {
        if (success)
        {
            ChangeState(PhasePre0State.StartGame);
        }
        else
        {
            startButton.interactable = true;
            Debug.LogError("Fail to spend energy after start game");
        }
    }

    public void ClosePopupEnergyCallback()
    {
        // Closing the energy popup without watching an ad cancels any invitation and leaves the
        // scene through the Photon procedure.
        if (!_adViewed)
        {
            CancelInvitation(true);
            return;
        }
    }

    /// <summary>
    /// O clic sur le back button
    /// </summary>
    private void CancelInvitation(bool changeScene)
    {
        // Does nothing without an invitation host (hostID below 0) or without RestIO. changeScene
        // chooses between the Photon cancel procedure and a local ResetAsUsual.
        if (hostID >= 0 && RestIO.instance != null)
        {
            if (friendID != -1)
            {
                RestIO.instance.hubClient.NotifyFriendDuelCanceled(friendID);
            }
            if (changeScene)
            {
                PhotonConnectionManager.CancelInvitationProcedure();
            }
            else
            {
                ResetAsUsual();
            }

        }
    }

    #endregion

    #region StateMachine

    public void CloseParchmentSelector()
    {
        ChangeState(PhasePre0State.Arena);
    }

    /// <summary>
    /// Exit must run while _currentState still holds the old state. Calling this with the current
    /// state runs that state's Exit and then its Enter again.
    /// </summary>
    public void ChangeState(PhasePre0State _NewState)
    {
        UpdateStateMachine(_currentState, Step.Exit);
        _currentState = _NewState;
        UpdateStateMachine(_NewState, Step.Enter);
    }

    private void UpdateStateMachine(PhasePre0State _State, Step _Step)
    {
        switch (_State)
        {
            #region Initial
            case PhasePre0State.Initial:
                if (_Step == Step.Update)
                {
                }
                else if (_Step == Step.Enter)
                {
                    initial.SetActive(true);
                    // Initial makes the overlay fully transparent; leaving Initial gives it 0.23
                    // alpha, and no other state changes it.
                    blackscreen.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
                    background.sprite = bgAreana;
                    GameMode.FightMode = GameMode.Mode.Arena;
                }
                else if (_Step == Step.Exit)
                {
                    initial.SetActive(false);
                    blackscreen.color = new Color(0.0f, 0.0f, 0.0f, 0.23f);
                }
                break;
            #endregion
            #region
            case PhasePre0State.Arena:
                if (_Step == Step.Update)
                {
                }
                else if (_Step == Step.Enter)
                {
                    // FightMode chooses the background, so OpenEvent and OpenBossEvent must set
                    // the mode before entering.
                    if (GameMode.FightMode == GameMode.Mode.Arena)
                    {
                        background.sprite = bgAreana;
                    }
                    else if (GameMode.FightMode == GameMode.Mode.BossEvent)
                    {
                        background.sprite = bgBossEvent;
                    }
                    // The selection screen is rebuilt for the current spirit before
                    // UpdateJinraisButton reads it and CheckFilledJinrai places the warning.
                    _jinraiSelectorScript.CreateJinraisSelectionScreen(currentSpiritId);
                    statsParent.SetActive(true);
                    arena.SetActive(true);
                    rank.SetActive(false);
                    _arenaScript.UpdateJinraisButton(_jinraiSelectorScript);
                    CheckFilledJinrai();
                    P4AskArena = false;
                }
                else if (_Step == Step.Exit)
                {
                    statsParent.SetActive(false);
                    arena.SetActive(false);
                }
                break;
            #endregion
            #region
            case PhasePre0State.JinraisSelection:
                if (_Step == Step.Update)
                {
                }
                else if (_Step == Step.Enter)
                {
                    _jinraiSelectorScript.CreateJinraisSelectionScreen(currentSpiritId);
                    jinraiSelector.SetActive(true);
                    // Links are reset before the requested slot is linked, so only that slot
                    // starts linked.
                    _jinraiSelectorScript.ResetLink();

                    if (_jinraiToFill >= 0)
                    {
                        _jinraiSelectorScript.LinkSymbol(_jinraiToFill);
                        _jinraiToFill = -1;
                    }
                }
                else if (_Step == Step.Exit)
                {
                    // Leaving the selector saves the spirit's slots without a callback, so the
                    // scene does not change.
                    UpdateSpiritJinrais(false);
                    jinraiSelector.SetActive(false);
                    _jinraiSelectorScript.ResetLink();
                }
                break;
            #endregion
            #region
            case PhasePre0State.StartGame:
                if (_Step == Step.Update)
                {
                }
                else if (_Step == Step.Enter)
                {
                    // Commits with SaveCallBack, which loads Phase0 once the save answers.
                    UpdateSpiritJinrais(true);
                }
                else if (_Step == Step.Exit)
                {
                }

                break;
            #endregion
            #region
            case PhasePre0State.Friends:
                if (_Step == Step.Update)
                {
                }
                else if (_Step == Step.Enter)
                {
                }
                else if (_Step == Step.Exit)
                {
                }

                break;
            #endregion
            #region
            case PhasePre0State.Training:
                if (_Step == Step.Update)
                {
                }
                else if (_Step == Step.Enter)
                {
                }
                else if (_Step == Step.Exit)
                {
                }

                break;
            #endregion
            #region Rank
            case PhasePre0State.Ranking:
                if (_Step == Step.Update)
                {
                }
                else if (_Step == Step.Enter)
                {
                    rank.SetActive(true);
                }
                else if (_Step == Step.Exit)
                {
                    rank.SetActive(false);
                }
                break;
            #endregion
            #region Rank
            case PhasePre0State.BossEvent:
                if (_Step == Step.Update)
                {
                }
                else if (_Step == Step.Enter)
                {
                    background.sprite = bgBossEvent;
                    bossEvent.SetActive(true);
                    P4AskBossEvent = false;
                }
                else if (_Step == Step.Exit)
                {
                    bossEvent.SetActive(false);
                }
                break;
            #endregion
        }
    }

    /// <summary>
    /// Copies the selector's three chosen items into the spirit, writing -1 for an empty slot. It
    /// also stores currentSpiritId as the profile's spirit and relies on that id resolving to a
    /// user spirit. Only the start path passes SaveCallBack.
    /// </summary>
    private void UpdateSpiritJinrais(bool callBack)
    {
        UserSpirit spirit = GameManager.instance.userSpirits.GetFromId(currentSpiritId);

        GameManager.instance.playerProfil.user.spiritId = currentSpiritId;

        if (_jinraiSelectorScript.jinRaiChosen[0].infos != null)
        {
            spirit.jinraiIdSlot1 = _jinraiSelectorScript.jinRaiChosen[0].infos.id;
        }
        else
        {
            spirit.jinraiIdSlot1 = -1;
        }
        if (_jinraiSelectorScript.jinRaiChosen[1].infos != null)
        {
            spirit.jinraiIdSlot2 = _jinraiSelectorScript.jinRaiChosen[1].infos.id;
        }
        else
        {
            spirit.jinraiIdSlot2 = -1;
        }
        if (_jinraiSelectorScript.jinRaiChosen[2].infos != null)
        {
            spirit.jinraiIdSlot3 = _jinraiSelectorScript.jinRaiChosen[2].infos.id;
        }
        else
        {
            spirit.jinraiIdSlot3 = -1;
        }

        if (callBack)
        {
            GameManager.instance.userSpirits.CommitOne(spirit, SaveCallBack);
            GameManager.instance.playerProfil.Commit();
        }
        else
        {
            GameManager.instance.userSpirits.CommitOne(spirit, null);
            GameManager.instance.playerProfil.Commit();
        }


        CheckFilledJinrai();
    }

    /// <summary>
    /// Called after the selected spirit changes, so the buttons and warning follow the new
    /// currentSpiritId.
    /// </summary>
    public void UpdateJinraiButtons()
    {
        _jinraiSelectorScript.CreateJinraisSelectionScreen(currentSpiritId);
        _arenaScript.UpdateJinraisButton(_jinraiSelectorScript);
        CheckFilledJinrai();
    }

    public void UpdatePolygonStat(UserSpirit userSpirit)
    {
        SpiritStat stat = GameManager.instance.spiritStats.GetFromSpiritId(userSpirit.spiritId);
        UserEquipment currentWeapon = GameManager.instance.userWeapons.list.Find(uW => uW.id == userSpirit.WeaponId);
        UserEquipment currentShield = GameManager.instance.userShields.list.Find(uS => uS.id == userSpirit.ShieldId);
        // Weapon and shield modifiers are combined with the + operator; a null result is replaced
        // by a new StatModifier before the five formulas below use it.
        StatModifier weaponModifier = currentWeapon == null ? null:currentWeapon.statModifier ;
        StatModifier shieldModifier = currentShield == null ? null : currentShield.statModifier;
        StatModifier equipment = weaponModifier + shieldModifier;
        if (equipment == null)
        {
            equipment = new StatModifier();
        }

        polygonStat.SetStat
            (
                new PolygonStatValue()
                {
                    min = GameManager.instance.spiritStats.minAtk,
                    max = GameManager.instance.spiritStats.maxAtk,
                    value = GetFinalSpiritAttack(stat, equipment)
                },
                new PolygonStatValue()
                {
                    min = GameManager.instance.spiritStats.minPv,
                    max = GameManager.instance.spiritStats.maxPv,
                    value = GetFinalSpiritHealth(stat, equipment)
                },
                new PolygonStatValue()
                {
                    min = GameManager.instance.spiritStats.minMag,
                    max = GameManager.instance.spiritStats.maxMag,
                    value = GetFinalSpiritDokiLevel(stat, equipment)
                },
                new PolygonStatValue()
                {
                    min = GameManager.instance.spiritStats.minDki,
                    max = GameManager.instance.spiritStats.maxDki,
                    value = GetFinalSpiritDokiGen(stat, equipment)
                },
                new PolygonStatValue()
                {
                    min = GameManager.instance.spiritStats.minDef,
                    max = GameManager.instance.spiritStats.maxDef,
                    value = GetFinalSpiritDefense(stat, equipment)
                }
            );
    }


    private float GetFinalSpiritAttack(SpiritStat stats, StatModifier equipment)
    {
        // Flat bonus first, then percent. Example: attack 100, atkModifier 20, percentAtkModifier
        // 10 gives 120 * 1.1 = 132.
        return (stats.GetAttack() + equipment.atkModifier) * ((equipment.percentAtkModifier + 100) / 100.0f);
    }

    private float GetFinalSpiritHealth(SpiritStat stats, StatModifier equipment)
    {
        // healthModifier is read as a percent. Example: 500 with 20 gives 500 * 1.2 = 600.
        return (stats.GetHealth() * (1 + equipment.healthModifier / 100.0f));
    }

    private float GetFinalSpiritDokiLevel(SpiritStat stats, StatModifier equipment)
    {
        return (stats.GetDokiLevel() + equipment.dokiLvlModifier);
    }

    private float GetFinalSpiritDokiGen(SpiritStat stats, StatModifier equipment)
    {

        // The percent scales only the equipment's flat bonus. Example: base 10, dokiGenModifier 4,
        // percent 50 gives 10 + 4 * 1.5 = 16.
        return (stats.GetDokiGen() + (equipment.dokiGenModifier * ((equipment.percentDokiGenModifier + 100) / 100.0f)));
    }

    private float GetFinalSpiritDefense(SpiritStat stats, StatModifier equipment)
    {
        // Same form as attack: (100 + 20) * 1.1 = 132 for a defense of 100, a flat 20 and 10
        // percent.
        return (stats.GetDefense() + equipment.defModifier) * ((equipment.percentDefModifier + 100) / 100.0f);
    }

    /// <summary>
    /// A save error is only logged and the scene still loads. Outside an invitation hostID is
    /// cleared first, so Phase0 receives -1.
    /// </summary>
    public void SaveCallBack(object obj, Exception error, object userState)
    {
        if (error != null)
        {
            Debug.Log("Phase pre 0 Manager error : " + error.Message);
        }

        if (isFromInvitation == false && hostID >= 0)
        {
            hostID = -1;
        }

        // The int array is built now, so Phase0's StartSearchOpponent gets hostID and eventId as
        // they are at this call, in that order.
        SceneLoader.LoadSceneStatic("Phase0",
                                userStateCallback =>
                                {
                                    if (Phase0Manager.instance == null)
                                    {
                                        Debug.LogError("SmoothSceneLoader::LoadingAsynch : Callback -> Phase0Manager is null");
                                        return;
                                    }
                                    int[] tmp = (int[])userStateCallback;
                                    Phase0Manager.instance.StartSearchOpponent(tmp[0], tmp[1]);
                                },
                               0.1f,
                               new int[] { hostID, eventId });
    }

    public static void SetInteractableJinraiButtons(bool interactable)
    {
        if (_instance == null)
            return;

        for (int i = 0; i < _instance.jinraiButtons.Length; i++)
        {
            // Unassigned entries are skipped.
            if (_instance.jinraiButtons[i] != null)
            {
                _instance.jinraiButtons[i].interactable = interactable;
            }
        }
    }

    public static void SetInteractableBackButtons(bool interactable)
    {
        if (_instance == null)
            return;

        _instance.initialBackButton.interactable = interactable;
        _instance.arenaBackButton.interactable = interactable;
    }

    public static void SetInteractableManageButton(bool interactable)
    {
        if (_instance == null)
            return;

        _instance.manageSpiritButton.interactable = interactable;
    }

    public static void SetInteractableStartButton(bool interactable)
    {
        if (_instance == null)
            return;

        _instance.startButton.interactable = interactable;
    }

    public static void SetInteractableInitialButtons(bool interactable)
    {
        if (_instance == null)
            return;

        _instance.rankButton.interactable = interactable;
        _instance.trainningButton.interactable = interactable;
        _instance.bossMode.interactable = interactable;
    }

    /// <summary>
    /// Drops the sprite references when the object is destroyed.
    /// </summary>
    public void OnDestroy()
    {
        background.sprite = null;
        bgBossEvent = null;
        bgAreana = null;
    }

    #endregion

}
