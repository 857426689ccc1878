/*
 * Drives the post-fight results screen. Start decides the outcome from FighterManager's winner
 * flags, changes both players' ranks (except in friend duels), picks victory or defeat sprites and
 * fills both player panels. In boss event mode it also hides the revenge and friend buttons and
 * requests a rank update; the recap animation waits for that update before rewards are shown. The
 * revenge flow runs AskRevenge, then ReceiveRevenge, GoToRevenge, the bonus callback, the energy
 * spend and finally LoadRevengeScene. Every exit path goes through DestroyAll to tear down the
 * fight singletons. A static instance lets other code toggle the screen's buttons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using IALogic;

public class FightOptions : MonoBehaviour , IGoogleEvent
{
    #region Events

    public event System.Action<GoogleEvents.GoogleEventType, int> checkGoogleEvent;

    #endregion

    #region Public Fields

    /// <summary>
    /// Set in Awake and cleared in OnDestroy; SetInteractableButtons does nothing while it is null.
    /// </summary>
    public static FightOptions instance;

    public Image backgroundImg;
    public Image victoryP1Image;
    public Image victoryP2Image;
    public Sprite victorySprite;
    public Sprite victoryBackgroundSprite;
    public Sprite defeatSprite;
    public Sprite defeatBackgroundSprite;
    public Button dojoButton;
    public Button revengeButton;
    public Button addFriend;
    public Button homeButton;
    public Image spiritImage;
    public RewardAnimator rewardsAnimator;
    public Phase4Bonus bonusManager;
    public PlayerInfo player1Infos;
    public PlayerInfo player2Infos;

    #endregion

    #region Private Fields

    /// <summary>
    /// Holds the loading popup opened by AskRevenge; while it is non-null, a second revenge request
    /// is refused.
    /// </summary>
    private PopUpInfo popup = null;
    /// <summary>
    /// Set by GoToRevengeCallback just before DestroyAll, where it decides whether the opponent's
    /// Player2Mgr is kept or destroyed.
    /// </summary>
    private bool _revenge = false;
    /// <summary>
    /// Filled only outside friend duels; in a friend duel both differences stay 0.
    /// </summary>
    private int _rankP1Diff;
    private int _rankP2Diff;
    /// <summary>
    /// Shared by StartShowReward and ShowRewardAfterBossRecap so that the reward animation starts
    /// only once.
    /// </summary>
    private bool _alreadyLaunch = false;
    /// <summary>
    /// Becomes true when the boss event rank callback arrives; ShowBossRecap polls it.
    /// </summary>
    private bool _bossRankUpdated = false;

    #endregion

    #region Properties

    public int RankP1Diff
    {
        get { return _rankP1Diff; }
    }
    public int RankP2Diff
    {
        get { return _rankP2Diff; }
    }

    #endregion

    #region Main Methods

    private void Awake()
    {
        instance = this;
        popup = null;
        _revenge = false;
    }

    private void Start()
    {

        if (GameManager.instance == null)
        {
            Debug.LogError("FightOption::Start : GameManager is null");
            return;
        }




        // Boss fights have no revenge or friend request, and the rank refresh must finish before
        // the recap can play.
        if (GameMode.FightMode == GameMode.Mode.BossEvent)
        {
            revengeButton.gameObject.SetActive(false);
            addFriend.gameObject.SetActive(false);

            GameManager.instance.bossEvents.UpdateSO(null, GetRankCallback);
        }



        TutorialManager.TutorialNextStep("OnP4Start");


        // A revenge costs one energy (see GoToRevengeCallback), so the button is disabled when
        // there is no energy manager or no energy left.
        if(EnergyMgr.instance == null || (EnergyMgr.instance != null && EnergyMgr.instance.Empty))
        {
            DisableRevenge();
        }


        // After a fight against a started bot, the bot object is destroyed, no friend request is
        // possible, and the recorded symbol sequences are saved.
        if(IALogic.BaseBot.baseInstance != null && IALogic.BaseBot.baseInstance.Started)
        {
            addFriend.interactable = false;
            Destroy(IALogic.BaseBot.baseInstance.gameObject);
            GameManager.instance.fightSymbolSequences.Save(false, OnFightSymbolSequenceSaved);
        }


        // Récupération des différents scores
        FighterInfo opponentInfo = GameMode.GetOpponentInfo(-1);

        UserNetwork opponentUserStat = opponentInfo.user;
        if (opponentUserStat == null)
        {
            Debug.LogError("FightOption::Start : Player2Mgr.instance.player2.user is null");
            return;
        }


        // An opponent who is already in the friend list cannot be added again.
        if (GameManager.instance.friends.GetFromId(opponentUserStat.userId) != null)
        {
            addFriend.interactable = false;
        }

        if (TutorialManager.TutorialQuestion("HideArena"))
        {
            dojoButton.interactable = false;
        }


        StatS opponentStat = opponentUserStat.stats;
        int rankP2Base = opponentStat.Rank;

        if (FighterManager.instance == null || PhotonGameNetwork.instance == null)
        {
            Debug.LogError("FightOption::Start : FighterManager.instance or PhotonGameNetwork.instance is null");
            return;
        }

        UserNetwork localUserStat = PhotonGameNetwork.instance.playerProfil.user;
        if (localUserStat == null)
        {
            Debug.LogError("FightOption::Start : PhotonGameNetwork.instance.playerProfil.user is null");
            return;
        }
        StatS localStat = localUserStat.stats;
        // The local rank is first raised by FighterManager's LossedRank and only then captured as
        // rankP1Base, so that amount is not counted in RankP1Diff.
        localStat.Rank += FighterManager.instance.LossedRank;
        int rankP1Base = localStat.Rank;
        
        Debug.Log("Player 1 : " + (FighterManager.instance.IsP1Winner ? "Win" : "Loose") + ", Player 2 : " + (FighterManager.instance.IsP2Winner ? "Win" : "Loose"));

        // Both flags set counts as a draw: each side gains half the winner amount, rounded with
        // Mathf.RoundToInt (15 becomes 7.5, which rounds to 8). Neither Victory nor Defeat is
        // incremented.
        if (FighterManager.instance.IsP1Winner && FighterManager.instance.IsP2Winner)
        {
            if(!PhotonConnectionManager.instance.FriendDuel)
            {
                localStat.Rank += Mathf.RoundToInt(localUserStat.RankCalculator(opponentStat.Rank, true) / 2.0f);
                // The opponent's change is computed from localStat.Rank after the local update, so
                // the order of these two lines changes the result.
                opponentStat.Rank += Mathf.RoundToInt(opponentUserStat.RankCalculator(localStat.Rank, true) / 2.0f);
            }


            backgroundImg.sprite = victoryBackgroundSprite;
            victoryP1Image.sprite = victorySprite;
            victoryP2Image.sprite = victorySprite;
        }
        else if (FighterManager.instance.IsP1Winner)
        {
            localStat.Victory++;
            if (!PhotonConnectionManager.instance.FriendDuel)
            {
                localStat.Rank += localUserStat.RankCalculator(opponentStat.Rank, true);
                opponentStat.Rank -= opponentUserStat.RankCalculator(localStat.Rank, true);
                // A losing opponent's rank is clamped so that it never drops below 0.
                opponentStat.Rank = Mathf.Max(0, opponentStat.Rank);
            }

            backgroundImg.sprite = victoryBackgroundSprite;
            victoryP1Image.sprite = victorySprite;
            victoryP2Image.sprite = defeatSprite;
        }
        else
        {
            localStat.Defeat++;
            if (!PhotonConnectionManager.instance.FriendDuel)
            {
                // On a loss the local rank drops and the opponent gains; the clamp below keeps the
                // local rank at or above 0.
                localStat.Rank -= localUserStat.RankCalculator(opponentStat.Rank, false);
                opponentStat.Rank += opponentUserStat.RankCalculator(localStat.Rank, false);
            }


            // Check minimum score
            if (localStat.Rank < 0)
            {
                localStat.Rank = 0;
            }


            backgroundImg.sprite = defeatBackgroundSprite;
            victoryP1Image.sprite = defeatSprite;
            victoryP2Image.sprite = victorySprite;
        }


        // Worked example: a base of 100 and a win worth 12 gives 112 - 100 = 12; with a loss of 30
        // from a base of 20, the rank is clamped to 0, so the difference is -20.
        if (!PhotonConnectionManager.instance.FriendDuel)
        {
            _rankP1Diff = localStat.Rank - rankP1Base;
            _rankP2Diff = opponentStat.Rank - rankP2Base;
        }




        // The results art always uses the first fighter's spirit, drawn with the skin chosen for
        // that fighter.
        Spirit spirit = FighterManager.instance.Fighters[0].Spirit;

        if (spirit != null)
        {
            spiritImage.sprite = spirit.GetSkin(FighterManager.instance.Fighters[0].ChoosenSpirit.GetSelectedSkinName());
        }
        else
        {
            Debug.LogError("Spririt not found...");
        }

        player1Infos.FillInfo(PhotonGameNetwork.instance.FighterInfo);
        player2Infos.FillInfo(PhotonGameNetwork.instance.OpponentFighterInfo);



        // Runs after the outcome sprites were picked, so a boss fight always shows the victory
        // background and hides both result images by making them transparent.
        if(GameMode.FightMode == GameMode.Mode.BossEvent)
        {
            backgroundImg.sprite = victoryBackgroundSprite;
            victoryP1Image.color = Color.white.SetAlphaZero();
            victoryP2Image.color = Color.white.SetAlphaZero();
        }

        // When a MainBot instance exists, the screen closes by itself and restarts a game (see
        // MainBotRelaunch).
        if(MainBot.mainInstance != null)
        {
            StartCoroutine(MainBotRelaunch());
        }
    }

    /// <summary>
    /// The result and any error are ignored; the only effect is to release ShowBossRecap.
    /// </summary>
    private void GetRankCallback(object obj, System.Exception error, object userState)
    {
        _bossRankUpdated = true;
    }

    private void OnFightSymbolSequenceSaved(SaveManager.SaveStatus status, string message, object userState)
    {
        Debug.Log("OnFightSymbolSequenceSaved : Status :" + status + " Message : " + message);
    }

    /// <summary>
    /// After 5 seconds, tears down the fight and loads the main menu; once the scene is loaded, it
    /// starts a new game and asks for the arena menu.
    /// </summary>
    IEnumerator MainBotRelaunch()
    {
        yield return new WaitForSeconds(5f);

        DestroyAll();
        SceneLoader.LoadSceneStatic("Main Menu", delegate(object userState) {

            
            PhasePre0Manager.StartStaticGame();
            PhasePre0Manager.P4AskArena = true;
            MenusNavigator.ChangeStateStatic(MenuHolder.Menus.Arena);
        }, 0.1f, null);



    }




    /// <summary>
    /// Start the show reward animation
    /// </summary>
    public void StartShowReward()
    {

        // In boss mode this is not guarded by _alreadyLaunch; rewards come later through
        // ShowRewardAfterBossRecap.
        if (GameMode.FightMode == GameMode.Mode.BossEvent)
        {
            StartCoroutine(ShowBossRecap());
        }
        else if (!_alreadyLaunch)
        {
            _alreadyLaunch = true;
            rewardsAnimator.StartShowReward();
        }
    }

    /// <summary>
    /// Checks the flag once per frame until GetRankCallback has run, then fires the animator's boss
    /// recap trigger.
    /// </summary>
    IEnumerator ShowBossRecap()
    {
        while (!_bossRankUpdated)
        {
            yield return new WaitForEndOfFrame();

        }

        rewardsAnimator.P4Animator.SetTrigger("ShowBossRecap");
    }

    public void ShowRewardAfterBossRecap()
    {
        if(!_alreadyLaunch)
        {
            _alreadyLaunch = true;
            rewardsAnimator.StartShowReward();
        }
    }

    /// <summary>
    /// Disable revenge button
    /// </summary>
    public void DisableRevenge()
    {
        revengeButton.interactable = false;
    }

    /// <summary>
    /// Go to fighter search menu
    /// </summary>
    public void GoToFighersSeeker()
    {
        DestroyAll();
        SceneLoader.LoadSceneStatic("Main Menu", delegate (object userState) {

            // The flags read by the main menu send it back to either the arena search or the boss
            // event search, depending on the mode just played.
            PhasePre0Manager.P4AskArena = GameMode.FightMode != GameMode.Mode.BossEvent;
            PhasePre0Manager.P4AskBossEvent = GameMode.FightMode == GameMode.Mode.BossEvent;

            MenusNavigator.ChangeStateStatic(MenuHolder.Menus.Arena);
        }, 0.1f, null);
    }

    /// <summary>
    /// Loads Phase0 only when the energy spend succeeded; on failure it only logs an error.
    /// </summary>
    private void LoadPhase0Scene(bool success)
    {
        if (success)
        {
            SceneLoader.LoadSceneStatic("Phase0", null, 0f, null);
        }
        else
        {
            Debug.LogError("Fail to spend energy after adversary");
        }
    }

    public void MarkWanted()
    {
    }

    public void AskRevenge()
    {
        // The revenge request is sent only when the energy check passes and no request popup is
        // already open.
        if (EnergyMgr.CheckMaxEnergy(true) && popup == null)
        {
            PhotonGameNetwork.instance.SendRevengeRequest();
            popup = PopUpManager.Instance.Show(PopUpManager.PopUpType.LoadBar, TranslationManager.GetTranslationStatic("RevengeRequestMessage", "Phase4"), TranslationManager.GetTranslationStatic("RevengeTitle", "Phase4")) as PopUpInfo;
        }
    }

    /// <summary>
    /// Handles the opponent's answer. If the request popup is still open, the next step is chained
    /// to its close callback so it runs after the popup hides; otherwise it runs at once.
    /// </summary>
    public void ReceiveRevenge(bool isYes)
    {
        if (popup != null)
        {
            // Si l'utilisateur accepte
            if (isYes)
            {
                popup.SetCloseCallBack(GoToRevenge);
            }
            else
            {
                popup.SetCloseCallBack(WarnPlayAgain);
            }

            popup.Hide();
        }
        else
        {
            if (isYes)
            {
                GoToRevenge();
            }
            else
            {
                WarnPlayAgain();
            }
        }
    }

    /// <summary>
    /// A refused revenge cannot be asked again from this screen.
    /// </summary>
    private void WarnPlayAgain()
    {
        revengeButton.interactable = false;
        PopUpManager.Instance.Show(PopUpManager.PopUpType.Information, TranslationManager.GetTranslationStatic("RevengeRejectMessage", "Phase4"), TranslationManager.GetTranslationStatic("RevengeTitle", "Phase4"));
    }

    private void ReceivePlayAgain(bool isYes)
    {
        if (isYes)
        {
            GoToFighersSeeker();
        }
        else
        {
            GoToMainMenu();
        }
    }

    public void GoToMainMenu()
    {
        DestroyAll();
        SceneLoader.LoadSceneStatic("Main Menu", null, 0f, null);
    }
    /// <summary>
    /// The bonus screen is shown first, and the revenge only continues from its callback.
    /// </summary>
    public void GoToRevenge()
    {
        bonusManager.callback = GoToRevengeCallback;
        bonusManager.Open();
    }
    public void GoToRevengeCallback()
    {
        // Must be set before DestroyAll so that the opponent data survives for the rematch.
        _revenge = true;
        DestroyAll();
        EnergyMgr.instance.SpendEnergy(1, LoadRevengeScene);
    }

    /// <summary>
    /// Runs after the energy spend. DestroyAll runs a second time here, and its null checks skip
    /// what is already gone. The fight scene starts its intro on load, and player 2's data is
    /// reloaded through the last delegate.
    /// </summary>
    private void LoadRevengeScene(bool success)
    {
        if (success)
        {
            DestroyAll();

            SmoothSceneLoader.SwitchToScene("SystemFight", delegate(object userState) {
                FightSystemUI.instance.LaunchIntro();
                },
            0, null, delegate() {
                Player2Mgr.LoadUserData();
                });
        }
        else
        {
            Debug.LogError("Fail to spend energy after revenge");
        }
    }

    public void SendFriendRequest()
    {
        if (Player2Mgr.instance != null)
        {
            // The request targets the user held by Player2Mgr; when no Player2Mgr exists, nothing
            // is sent.
            GameManager.instance.friends.RequestFriend(Player2Mgr.instance.player2.user.userId, null);
        }
    }

    /// <summary>
    /// Destroys the fighter and music singletons and nulls their static references. For a revenge
    /// it keeps Player2Mgr (only Reset) and clears destroyAfterLoad; otherwise it destroys the
    /// opponent and any bot and tears down the Photon connection.
    /// </summary>
    public void DestroyAll()
    {
        if (FighterManager.instance != null)
        {
            Destroy(FighterManager.instance.gameObject);
            FighterManager.instance = null;
        }
        if (FightSystemMusic.instance != null)
        {
            Destroy(FightSystemMusic.instance.gameObject);
            FightSystemMusic.instance = null;
        }

        if(_revenge)
        {
            GameManager.instance.destroyAfterLoad = false;
            Player2Mgr.instance.Reset();
        }
        else
        {
            GameManager.instance.destroyAfterLoad = true;

            if (Player2Mgr.instance != null)
            {
                Destroy(Player2Mgr.instance.gameObject);
                Player2Mgr.instance = null;
            }
            if (IALogic.BaseBot.baseInstance != null)
            {
                Destroy(IALogic.BaseBot.baseInstance.gameObject);
                IALogic.BaseBot.baseInstance = null;
            }

            PhotonConnectionManager.Destroy();
        }


    }

    #endregion

    #region Other Methods

    void OnDestroy()
    {
        // Clearing the static reference keeps SetInteractableButtons from touching a destroyed
        // screen.
        instance = null;

        popup = null;
        backgroundImg.sprite = null;
        victoryP1Image.sprite = null;
        victoryP2Image.sprite = null;
        spiritImage.sprite = null;

        backgroundImg = null;
        victoryP1Image = null;
        victoryP2Image = null;
        spiritImage = null;

        victorySprite = null;
        victoryBackgroundSprite = null;
        defeatSprite = null;
        defeatBackgroundSprite = null;

        dojoButton = null;
        revengeButton = null;
        addFriend = null;
        homeButton = null;
        rewardsAnimator = null;
        bonusManager = null;
        player2Infos = null;
        player1Infos = null;
    }

    public static void SetInteractableButtons(bool interactable)
    {
        if(instance == null)
        {
            return;
        }
        instance.dojoButton.interactable = interactable;
        instance.revengeButton.interactable = interactable;
        instance.addFriend.interactable = interactable;
        instance.homeButton.interactable = interactable;
    }

    /// <summary>
    /// The PlayFriendVSGame event counts as completed when Player2Mgr's hostID is not -1, and every
    /// other event type when it is -1; with no Player2Mgr the result is always false.
    /// </summary>
    public bool CheckEventCompleted(GoogleEvents.GoogleEventType eventType)
    {

        if (Player2Mgr.instance == null)
        {
            return false;
        }


        if (eventType == GoogleEvents.GoogleEventType.PlayFriendVSGame)
        {
            return Player2Mgr.instance.hostID != -1;
        }
        else
        {
            return Player2Mgr.instance.hostID == -1;
        }
    }
    #endregion

}
