/*
 * Runs the post-fight reward screen as a step machine driven by Update. StartShowReward calls
 * ShowRewards, which reads the player's level from before the reward and, in matchmaking mode,
 * calls GiveRewards to grant XP, battle points and rank and commit the profile. The current
 * RewardSteps value then picks which updater runs each frame. Each updater animates its counter
 * over fillProgressXPTime, then either waits delayForceSkip seconds or is advanced by SkipReward,
 * which moves to the next enum value and resets the shared timers. A finished rewarded ad replays
 * the Money step with a multiplied payout before the screen ends.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

/// <summary>
/// Read the animator for more informations :)
/// From "Victory.Triggered" TO "Rank.Animating"
/// </summary>
public class RewardAnimator : MonoBehaviour, IEventCaller, IGoogleEvent
{
    /// <summary>
    /// The declaration order matters: SkipReward advances by adding one to the integer value, and
    /// Update uses that integer as an index into rewardHolders, so XP through Finished map to
    /// holders 0 to 5.
    /// </summary>
    public enum RewardSteps
    {
        XP,
        Money,
        SpecialReward,
        Energy,
        Rank,
        Finished,
        None
    }

    #region Ressources
    [Header("Ressources")]
    public FightReward rewards;
    public Avatars avatars;
    #endregion

    /// <summary>
    /// Starts at None, which lands in Update's default branch until GiveRewards sets XP or a
    /// finished ad sets Money.
    /// </summary>
    RewardSteps _currentRewardStep = RewardSteps.None;
    #region Flow and Components
    [Header("Flow")]
    public Animator P4Animator;
    public Image blackScreen;
    public Button blackScreenButton;
    public FightOptions fightOption;
    /// <summary>
    /// Seconds a step waits after its counter completes before SkipReward is called automatically;
    /// the wait is measured with _timerForceSkip.
    /// </summary>
    public float delayForceSkip = 5.0f;
    #endregion

    #region Experience
    [Header("Experience")]
    public float showXPTime;
    public float fillBaseXPTime;
    /// <summary>
    /// Divisor of deltaTime for the XP, money and rank counters, so a counter going from 0 to 1
    /// takes this many seconds.
    /// </summary>
    public float fillProgressXPTime;
    public Image progressBaseXPlayerBar;
    public Image progressRewardXPlayerBar;
    public Text playerXpTxt;
    public Text playerLvlTxt;
    /// <summary>
    /// Grows only while a finished step is waiting; SkipReward resets it to zero.
    /// </summary>
    private float _timerForceSkip = 0f;
    #endregion

    #region Reward
    [Header("Reward")]
    public CanvasGroup energyGroup;
    public RectTransform ressourceTarget;
    public Animator energyAnimator;
    public Image rewardAura;
    public Image rewardSkin;
    public Text rewardCount;
    public Text battlePoints;
    public Text xpRewardTxt;
    /// <summary>
    /// Base battle points for a watched ad; HandleShowResult multiplies it by
    /// P4AdTimer.Multiplicator, so 70 with a multiplier of 3 gives 210.
    /// </summary>
    public int moneyGivenFromAd = 70;

    /// <summary>
    /// Battle points gained this screen; GiveRewards or HandleShowResult sets it and
    /// UpdateMoneyAnimation counts up to it.
    /// </summary>
    private int _raisedBattlePoint;
    /// <summary>
    /// XP gained this fight as returned by rewards.GetExperiencePoints; the XP counter text counts
    /// from 0 to this value.
    /// </summary>
    private float _raisedXp;

    /// <summary>
    /// Progress from 0 to 1 of the current step's counter; reset by SkipReward and GiveRewards.
    /// </summary>
    private float _animationRewardTime = 0f;
    private bool _animateBaseXp = false;
    /// <summary>
    /// True from GiveRewards until the XP animation ends; while it is false the XP step only counts
    /// toward the automatic skip.
    /// </summary>
    private bool _animateRewardXp = false;

    /// <summary>
    /// Progress from 0 to 1 of the XP bar within the level pass being filled; reset at each
    /// animated level-up.
    /// </summary>
    private float _animationPlayerTime = 0f;
    private float _animationSpiritTime = 0f;
    /// <summary>
    /// Shared by the fade-in, which raises it to 0.2, and the fade-out, which lowers it back to 0;
    /// the Finished step fades out while it is above zero.
    /// </summary>
    private float _fadeTimer = 0f;

    #region Player Parameters
    /// <summary>
    /// Player XP within the level at the start of the current bar pass; it is 0 after each animated
    /// level-up.
    /// </summary>
    private float _curPlayerXP;
    /// <summary>
    /// Fraction of a full bar that the current pass covers; the value 1 marks a full pass that
    /// starts after a level-up.
    /// </summary>
    private float _curPlayerMissingXP;
    /// <summary>
    /// Bar fill at which the current pass starts; GiveRewards sets it to the existing fill and each
    /// level-up resets it to 0.
    /// </summary>
    private float _curPlayerFillXP;
    /// <summary>
    /// Player level read before the reward XP is added, so it is the base for the labels of the
    /// intermediate levels.
    /// </summary>
    private int _curPlayerLvl;
    #endregion

    #region Spirit Parameters
    private float _curSpiritXP;
    private float _curSpiritMissingXP;
    private float _curSpiritFillXP;
    private int _curSpiritLvl;
    #endregion

    /// <summary>
    /// Total number of bar lengths the whole XP animation fills, computed once; each pass gets a
    /// share of fillProgressXPTime proportional to its own fraction.
    /// </summary>
    private float _totalPercentPlayerRaised;
    /// <summary>
    /// Levels gained, as returned by AddXp; CheckLvlUp sets it back to zero once the level-up
    /// effect is shown.
    /// </summary>
    private int _raisedPlayerLvl;
    /// <summary>
    /// Level-ups already animated; when it equals _raisedPlayerLvl the bar is on its final pass.
    /// </summary>
    private int _raisedPlayerStaying;
    private float _raisedPlayerFillAmount;
    /// <summary>
    /// Makes the missing fraction be read from the profile only once when the final pass starts
    /// without an earlier level-up.
    /// </summary>
    private bool _raisedPlayer = false;

    private bool _raisedSpirit = false;

    public GameObject levelUpPrefab;

    public Color win;
    public Color loose;
    /// <summary>
    /// Guards the one-time computation of _totalPercentPlayerRaised.
    /// </summary>
    private bool _initAnim = false;

    /// <summary>
    /// Set by the "SpecialRewardGiven" animator event, so the SpecialReward step skips itself on
    /// later frames.
    /// </summary>
    private bool _specialAlreadyGiven = false;
    /// <summary>
    /// Set by AnimateEnergy once the energy fly-out ends, so the Energy step skips itself
    /// afterwards.
    /// </summary>
    private bool _energyAlreadyGiven = false;

    public CanvasGroup canvasGroup;

    //Minou
    private bool _minouShowed = false;
    [Header("Minou")]
    private static bool showMinou = false;
    #endregion

    #region Rank    
    [Header("Rank")]
    public RankManager rankManager;
    /// <summary>
    /// Reset by GiveRewards so that rankManager.Init runs once, on the first counting frame of the
    /// rank step.
    /// </summary>
    bool rankManagerInit = false;

    public RankManager player1RankManager;
    public RankManager player2RankManager;
    /// <summary>
    /// Signed rank change of the opponent: negative when player one wins, positive otherwise.
    /// </summary>
    private int _raisedP2RankPoint;
    /// <summary>
    /// Signed rank change of player one: positive on a win, negative on a loss.
    /// </summary>
    private int _raisedP1RankPoint;
    public Animator minouAnimator;
    public Button minouButton;
    #endregion

    #region Gambling
    [Header("Gambling")]
    public Animator gamblingAnimator;
    public GiftMachine gamblingMachine; 
    #endregion

    #region Ad
    [Header("Ad")]
    public float maxDelay = 240;
    /// <summary>
    /// Passed with maxDelay to P4AdTimer.Init when an ad is launched.
    /// </summary>
    public uint maxMultiplicator = 4;

    /// <summary>
    /// Set when an ad plays to the end; the Rank step is then skipped, and the talks and the mascot
    /// are not shown again.
    /// </summary>
    private bool _adLaunched = false;
    /// <summary>
    /// Set with the Money step after a finished ad; Update forces Finished as soon as the step
    /// moves past Money.
    /// </summary>
    private bool _moneyAdReward = false;

    /// <summary>
    /// Set by CheckLvlUp; the Energy step grants energy only when it is true.
    /// </summary>
    private bool _levelUp = false;
    /// <summary>
    /// The Energy case runs every frame until an animator event advances it, so this flag limits
    /// AddEnergy to a single call.
    /// </summary>
    private bool _energyAdded = false;
    #endregion

    #region Emotes
    [Header("Emotes")]
    public GameObject emotesObject;
    /// <summary>
    /// The first Finished pass shows the emotes and sets this flag; a later Finished pass shows the
    /// buttons directly.
    /// </summary>
    private bool _emotesLaunched = false;

    private bool _stopDisplayGambling = false;

    #endregion

    /// <summary>
    /// Gates all of Update; StartShowReward sets it only after ShowRewards has filled in the
    /// initial values.
    /// </summary>
    bool canShowReward = false;
    /// <summary>
    /// One panel per step index; Update shows the holder of the current step and hides the holder
    /// of the previous one.
    /// </summary>
    public GameObject[] rewardHolders = new GameObject[6];

    /// <summary>
    /// Raised with WatchAd and a count of 1 after an ad plays to the end.
    /// </summary>
    public event System.Action<GoogleEvents.GoogleEventType, int> checkGoogleEvent;

    private void Start()
    {
        // The button starts disabled, but the black screen still blocks raycasts.
        SetInteractableBlackScreen(false, true);
        _levelUp = false;
    }

    void Update()
    {
        if(canShowReward)
        {
            // For XP (index 0) the previous index is -1, so no holder is hidden.
            int currentStep = (int)_currentRewardStep;
            int currentActive = (int)_currentRewardStep - 1;
            // Boss events without an ad reward jump straight to Finished; index 20 fails both
            // bounds checks unless more than 20 holders exist, so no holder is toggled.
            if (GameMode.FightMode == GameMode.Mode.BossEvent && !_moneyAdReward)
            {
                currentStep = 20;
                currentActive = 20;
                _currentRewardStep = RewardSteps.Finished;
            }
            if (currentActive >= 0 && currentActive < rewardHolders.Length && rewardHolders[currentActive].activeInHierarchy)
            {
                rewardHolders[currentActive].SetActive(false);
            }
            // After an ad reward only the Money step replays; once it is skipped past Money, this
            // frame forces Finished and returns before the switch.
            if (_moneyAdReward && _currentRewardStep != RewardSteps.Money)
            {
                _currentRewardStep = RewardSteps.Finished;
                _moneyAdReward = false;
                return;
            }
            if (currentStep < rewardHolders.Length && !rewardHolders[currentStep].activeInHierarchy)
            {
                rewardHolders[currentStep].SetActive(true);
            }
            // The canvas is enabled here every frame, and the Finished and default branches turn
            // it off again.
            canvasGroup.interactable = true;
            canvasGroup.blocksRaycasts = true;
            switch (_currentRewardStep)
            {
                case RewardSteps.XP:
                    // Makes the black-screen button clickable while the XP counter runs.
                    if (!blackScreenButton.interactable)
                    {
                        SetInteractableBlackScreen(true, true);
                    }
                    UpdateXPAnimation();
                    break;
                case RewardSteps.Money:
                    {
                        if (!blackScreenButton.interactable)
                        {
                            SetInteractableBlackScreen(true, true);
                        }
                        UpdateMoneyAnimation();
                        break;
                    }
                case RewardSteps.SpecialReward:
                    // The step skips when the special reward was already given, the fight was
                    // lost, there is no Player2Mgr or reward, or the reward type is None.
                    // SkipAndUpdate then runs the next step in the same frame. Otherwise the step
                    // waits for an animator event or a tap.
                    if (_specialAlreadyGiven || !FighterManager.instance.IsP1Winner || (Player2Mgr.instance == null || Player2Mgr.instance.SpecialReward == null) || Player2Mgr.instance.SpecialReward.type == EmailsS.AttachmentType.None)
                    {
                        SkipAndUpdate();
                    }
                    else if (!blackScreenButton.interactable)
                    {
                        SetInteractableBlackScreen(true, true);
                    }
                    break;
                case RewardSteps.Energy:
                    // Energy is only granted when this screen levelled the player up; the "Energy"
                    // animator event starts AnimateEnergy, which advances the step.
                    if (!_levelUp || _energyAlreadyGiven)
                    {
                        SkipAndUpdate();
                        break;
                    }

                    if (!_energyAdded)
                    {
                        EnergyMgr.instance.AddEnergy(1);
                        _energyAdded = true;
                    }

                    break;
                case RewardSteps.Rank:
                    // After a finished ad the rank step is skipped rather than animated again.
                    if (_adLaunched)
                    {
                        SkipReward();
                    }
                    else
                    {
                        UpdateRankAnimation();
                    }
                    break;
                case RewardSteps.Finished:
                    // The screen fades out first. Disabling the button makes the inner block run
                    // only once, and talks start only outside ads and boss events.
                    if (_fadeTimer > 0)
                    {
                        UpdateFadeOutAnimation();
                    }
                    else
                    {
                        if (blackScreenButton.interactable)
                        {
                            SetInteractableBlackScreen(false, false);
                            if (!_adLaunched && GameMode.FightMode != GameMode.Mode.BossEvent)
                            {
                                P4TalkManager.ActiveTalks();
                            }
                        }
                        UpdateFinishedAnimation();
                    }
                    // The canvas is non-interactive while the screen finishes.
                    canvasGroup.interactable = false;
                    canvasGroup.blocksRaycasts = false;
                    break;
                default:
                    canvasGroup.interactable = false;
                    canvasGroup.blocksRaycasts = false;
                    break;
            }
        }
        else
        {
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
        }
    }

    #region LvlUp
    /// <summary>
    /// Does nothing unless levels were gained, and resets the count so that repeated calls are
    /// no-ops. The label reads the profile level, which already includes the added XP.
    /// </summary>
    public void CheckLvlUp()
    {
        if (_raisedPlayerLvl > 0)
        {
            // Afficher LvlUp
            RectTransform rect = GameObject.Instantiate(levelUpPrefab).GetComponent<RectTransform>();
            // The effect is parented under the base bar while keeping its world position, then
            // centred by zeroing its anchored position.
            rect.SetParent(progressBaseXPlayerBar.transform, true);
            rect.anchoredPosition3D = Vector3.zero;
            _raisedPlayerLvl = 0;
            playerLvlTxt.text = TranslationManager.GetTranslationStatic("LevelAbstract", "Common") + " " + PhotonGameNetwork.instance.playerProfil.user.level.Level;
            rect = null;
            _levelUp = true;
        }
    }
    #endregion

    #region Updater
    private void UpdateXPAnimation()
    {
        // Before GiveRewards arms the XP animation, and after it ends, this step only counts
        // toward the automatic skip.
        if (!_animateRewardXp)
        {
            _timerForceSkip += Time.deltaTime;
            if (_timerForceSkip > delayForceSkip)
            {
                SkipReward();
            }
            return;
        }
        PlayerLevelMgr userLevel = PhotonGameNetwork.instance.playerProfil.user.level;
        // Fades the black screen in over 0.2 seconds.
        if (_fadeTimer < 0.2f)
        {
            _fadeTimer += Time.deltaTime;
            FadeInBlackScreen(_fadeTimer, 0.2f);
        }
        // Gestion du montant donné de la jauge
        if (_raisedPlayerStaying == _raisedPlayerLvl)
        {
            // On the final pass the target is the profile's new progress. Coming from a level-up
            // (missing equal to 1), that pass runs from 0 to that progress; otherwise the missing
            // fraction is taken from the profile, on the first frame only.
            _raisedPlayerFillAmount = userLevel.GetPercentLvlProgress();
            if (_curPlayerMissingXP == 1f)
            {
                _curPlayerMissingXP = _raisedPlayerFillAmount;
            }
            else if (!_raisedPlayer)
            {
                _curPlayerMissingXP = userLevel.GetMissingPercentLvlProgress();
            }
            _raisedPlayer = true;
        }
        else
        {
            // Intermediate passes always fill the bar completely.
            _raisedPlayerFillAmount = 1f;
        }

        if (!_initAnim)
        {
            // Example: 0.5 of the bar missing, 2 levels gained, ending at 0.25 progress gives 0.5
            // + (2 - 1 + 0.25) = 1.75 bar lengths.
            _totalPercentPlayerRaised = _curPlayerMissingXP + (_raisedPlayerLvl > 0 ? _raisedPlayerLvl - 1 + userLevel.GetPercentLvlProgress() : 0);
            _initAnim = true;
        }
        #region Formulas
        // Calcul du nouveau montant de xp par rapport au lvl temporaire
        // Voir feuille de calcul
        float curMaxXp = 0;
        // Intermediate passes count up to the full XP of level _curPlayerLvl plus the passes
        // already done; the final pass counts up to the profile's XP in its current level.
        if (_raisedPlayerStaying < _raisedPlayerLvl)
        {
            curMaxXp = userLevel.GetTotalXpInLevel(_curPlayerLvl + _raisedPlayerStaying);
        }
        else
        {
            curMaxXp = userLevel.GetXpInCurrentLevel();
        }
        /* Rapport en temps sur le temps maximum de rempissage sur la somme du temps maximum de remplissage 
         * par rapport au level. 
         * Ex : 3 montées de lvl
         * 1ère =	1000/3000	66.66%
         * 2ème =	3000/3000	100%
         * 3ème =	2000/3000	66.66%
        */
        _animationPlayerTime += Time.deltaTime / ((_curPlayerMissingXP / _totalPercentPlayerRaised) * fillProgressXPTime);

        // With fillProgressXPTime 3 and a total of 1.75, the first pass (0.5) lasts about 0.86 s,
        // a full pass about 1.71 s and a final 0.25 pass about 0.43 s, which sums to 3 s.
        bool gaugeFull = false;
        string min = Mathf.Lerp(_curPlayerXP, curMaxXp, _animationPlayerTime).ToString("0");
        string max = userLevel.GetTotalXpInLevel(_curPlayerLvl + _raisedPlayerStaying).ToString("0");
        // A formatted "NaN" together with a level total of "0" is treated as the level cap: the
        // text shows Max, and gaugeFull blocks level-ups and changes the end condition.
        if (min == "NaN" && max == "0")
        {
            playerXpTxt.text = "Max";
            gaugeFull = true;
        }
        else
        {
            playerXpTxt.text = min + " / " + max + " XP";
        }

        // The gained-XP counter runs from 0 to _raisedXp over fillProgressXPTime, independently of
        // the bar passes.
        if (_animationRewardTime < 1f)
        {
            _animationRewardTime += Time.deltaTime / (fillProgressXPTime);
            xpRewardTxt.text = Mathf.Lerp(0f, _raisedXp, _animationRewardTime).ToString("0");
        }
        #endregion
        #region Assignement
        // Mathf.Lerp clamps its t, so the bar stays at its target once _animationPlayerTime passes
        // 1.
        progressRewardXPlayerBar.fillAmount = Mathf.Lerp(_curPlayerFillXP, _raisedPlayerFillAmount, _animationPlayerTime);
        #endregion
        // Levelup
        if (_animationPlayerTime > 1f && _raisedPlayerStaying != _raisedPlayerLvl && !gaugeFull)
        {
            _curPlayerMissingXP = 1f;
            _animationPlayerTime = 0f;
            _curPlayerXP = 0;
            _curPlayerFillXP = 0;
            _raisedPlayerStaying++;
            playerLvlTxt.text = TranslationManager.GetTranslationStatic("LevelAbstract", "Common") + " " + (_curPlayerLvl + _raisedPlayerStaying);
            progressBaseXPlayerBar.fillAmount = 0;
        }
        // Fin
        if ((_raisedPlayerFillAmount != 1f && _animationPlayerTime > 1f) || (gaugeFull && _animationRewardTime > fillProgressXPTime))
        {
            // Writes the exact value, because the "0" format of the lerped counter can round.
            xpRewardTxt.text = string.Empty + _raisedXp;
            _animateRewardXp = false;
            // Vérification dernier Level
            CheckLvlUp();
        }
        // nettoyage
        userLevel = null;
    }

    private void UpdateMoneyAnimation()
    {
        // Counts the battle points up over fillProgressXPTime while fading in, then waits
        // delayForceSkip seconds before skipping automatically.
        if (_animationRewardTime < 1f)
        {
            if (_fadeTimer < 0.2f)
            {
                _fadeTimer += Time.deltaTime;
                FadeInBlackScreen(_fadeTimer, 0.2f);
            }
            _animationRewardTime += Time.deltaTime / (fillProgressXPTime);
            battlePoints.text = Mathf.Lerp(0, _raisedBattlePoint, _animationRewardTime).ToString("0");
        }
        else
        {
            _timerForceSkip += Time.deltaTime;
            if (_timerForceSkip > delayForceSkip)
            {
                SkipReward();
            }
        }
    }

    private void UpdateRankAnimation()
    {
        // After the counter completes, only the automatic-skip wait runs.
        if (_animationRewardTime >= 1f)
        {
            _timerForceSkip += Time.deltaTime;
            if (_timerForceSkip > delayForceSkip)
            {
                SkipReward();
            }
            return;
        }
        _animationRewardTime += Time.deltaTime / (fillProgressXPTime);
        if (!rankManagerInit)
        {
            rankManagerInit = true;
            StatS stats = PhotonGameNetwork.instance.playerProfil.user.stats;
            // The profile rank already includes the delta, so the start rank is taken back out:
            // for example 1200 after +25 starts at 1175.
            int startRank = stats.Rank - _raisedP1RankPoint;
            rankManager.Init(startRank, stats.Rank, _raisedP1RankPoint);
            stats = null;
        }
    }

    private void UpdateFadeOutAnimation()
    {
        // Reverse of the fade-in: alpha goes from 0.7 to 0 as the timer falls from 0.2 to 0.
        if (_fadeTimer > 0)
        {
            _fadeTimer -= Time.deltaTime;
            FadeInBlackScreen(_fadeTimer, 0.2f);
        }
    }

    /// <summary>
    /// Update functions. Spirit xp is deactivate since we don't use it for the moment
    /// </summary>
    private void UpdateFinishedAnimation()
    {
        // The first Finished pass shows the emotes (except in boss events) and parks the step at
        // None. When an ad replay reaches Finished again, the emotes are already launched, so the
        // buttons show directly.
        if(_currentRewardStep == RewardSteps.Finished && !_emotesLaunched)
        {
            _currentRewardStep = RewardSteps.None;
            _emotesLaunched = true;
            if (GameMode.FightMode != GameMode.Mode.BossEvent)
            {
                emotesObject.SetActive(true);
            }
        }
        else if(_currentRewardStep == RewardSteps.Finished || _currentRewardStep == RewardSteps.None)
        {
            if(_emotesLaunched)
            {
                ShowButtons();
            }
        }


    }
    #endregion

    #region Interracting with Animator
    public void ShowButtons()
    {
        emotesObject.SetActive(false);
        P4Animator.SetTrigger("ShowButtons");
        // The mascot is considered at most once per screen and never after an ad; the static
        // toggle and the "HideMinou" tutorial flag can still keep it hidden.
        if (!_adLaunched && !_minouShowed)
        {
            showMinou = !showMinou;
            if (showMinou && !TutorialManager.TutorialQuestion("HideMinou"))
            {
                minouAnimator.SetTrigger("ShowMinou");
            }
            _minouShowed = true;
        }

        // The gift-machine check runs after a delay, while the step is parked at None.
        StartCoroutine(CheckGambling());
        _currentRewardStep = RewardSteps.None;
        TutorialManager.TutorialNextStep("RewardShowed");
    }

    public IEnumerator CheckGambling()
    {
        // Waits 3.5 s when no emotes were shown, otherwise 1 s.
        if (!_emotesLaunched)
            yield return new WaitForSeconds(3.5f);
        else
            yield return new WaitForSeconds(1f);
        // The machine shows unless the "HideMachine" tutorial flag is set, and "ForceShowMachine"
        // still shows it in that case.
        if (!TutorialManager.TutorialQuestion("HideMachine"))
        {
            gamblingAnimator.SetTrigger("ShowMachine");
        }
        else if (TutorialManager.TutorialQuestion("ForceShowMachine"))
        {
            gamblingAnimator.SetTrigger("ShowMachine");
        }
    }
    #endregion

    #region Button
    public void SkipReward()
    {
        int curStep = (int)_currentRewardStep;
        curStep += 1;
        // Stepping past None wraps to Finished: None (6) + 1 = 7 becomes Finished (5), while
        // Finished + 1 gives None.
        if (curStep > (int)RewardSteps.None)
        {
            curStep = (int)RewardSteps.Finished;
        }
        _currentRewardStep = (RewardSteps)curStep;
        // Every step starts with fresh progress and a fresh skip timer.
        _animationPlayerTime = 0f;
        _animationRewardTime = 0f;
        _timerForceSkip = 0f;
    }

    private void SkipAndUpdate()
    {
        // Runs the next step in the same frame. Consecutive skips recurse through Update, but the
        // chain stays short because each skip moves the step forward.
        SkipReward();
        Update();
    }
    #endregion

    #region Ad
    public void StartShowReward()
    {
        // Must run before canShowReward is set, so the first Update sees the initialised labels
        // and fields.
        ShowRewards();
        canShowReward = true;
    }


    /// <summary>
    /// Pre-initialise les rewards
    /// </summary>
    private void ShowRewards()
    {
        UserNetwork playerUser = PhotonGameNetwork.instance.playerProfil.user;
        UserNetwork oppUser = GameMode.GetOpponentInfo().user;
        PlayerLevelMgr playerLvlMgr = playerUser.level;
        // The translated level string has its %lvl% marker replaced by the current level.
        playerLvlTxt.text = TranslationManager.GetTranslationStatic("Level", "Phase4");
        playerLvlTxt.text = playerLvlTxt.text.Replace("%lvl%", playerLvlMgr.Level.ToString());
        playerXpTxt.text = playerLvlMgr.GetXpInCurrentLevel().ToString("0") + " / " + playerLvlMgr.GetTotalXpInCurrentLevel().ToString("0") + " XP";
        progressBaseXPlayerBar.fillAmount = playerLvlMgr.GetPercentLvlProgress();
        progressRewardXPlayerBar.fillAmount = progressBaseXPlayerBar.fillAmount;
        // Reset here; GiveRewards then sets it to the existing bar fill.
        _curPlayerFillXP = 0;
        // These reads happen before GiveRewards calls AddXp, so they describe the level before the
        // reward.
        _curPlayerXP = playerLvlMgr.GetXpInCurrentLevel();
        _curPlayerMissingXP = playerLvlMgr.GetMissingPercentLvlProgress();
        _curPlayerLvl = playerLvlMgr.Level;
        xpRewardTxt.text = "0";
        battlePoints.text = "0";

        player1RankManager.deltaTxt.text = string.Empty;
        player2RankManager.deltaTxt.text = string.Empty;

        int rankDiff = Mathf.Abs(FightOptions.instance.RankP1Diff);
        // Player one gains the absolute difference on a win and loses it on a loss; the opponent
        // gets the opposite sign.
        if (FighterManager.instance.IsP1Winner)
        { 
            _raisedP1RankPoint = rankDiff;
        }
        else
        {
            _raisedP1RankPoint = -rankDiff;
        }
        player1RankManager.RankInit(_raisedP1RankPoint, playerUser.stats.Rank, playerUser);

        rankDiff = Mathf.Abs(FightOptions.instance.RankP2Diff);
        if (FighterManager.instance.IsP1Winner)
        { 
            _raisedP2RankPoint = -rankDiff;
        }
        else
        {
            _raisedP2RankPoint = rankDiff;
        }

        player2RankManager.RankInit(_raisedP2RankPoint, oppUser.stats.Rank, oppUser);

        // Only matchmaking grants rewards. Other modes leave the step at None, so Update shows no
        // step.
        if (GameMode.FightMode == GameMode.Mode.PlayerVsPlayerMatchmaking)
        {
            GiveRewards();
        }

        // garbage collector
        playerUser = null;
        oppUser = null;
        playerLvlMgr = null;
    }

    /// <summary>
    /// Initialise les différentes récompenses au joueur et à son personnage
    /// </summary>
    private void GiveRewards()
    {
        // The first bar pass starts from the fill the player already had.
        _curPlayerFillXP = progressBaseXPlayerBar.fillAmount;
        _raisedXp = rewards.GetExperiencePoints(PhotonGameNetwork.instance.playerProfil.user.level.Level, GameMode.GetOpponentInfo().user.level.Level, FighterManager.instance.IsP1Winner);
        // AddXp changes the profile level and returns the number of levels gained, which drives
        // the multi-pass bar animation.
        _raisedPlayerLvl = PhotonGameNetwork.instance.playerProfil.user.level.AddXp(_raisedXp);
        _animateRewardXp = true;
        _currentRewardStep = RewardSteps.XP;
        _raisedBattlePoint = rewards.GetBattlePoints(FighterManager.instance.IsP1Winner);
        // Battle points are added to the local profile before the commit below, which sends the
        // tagged fields.
        if (PhotonGameNetwork.instance != null)
        {
            PhotonGameNetwork.instance.playerProfil.user.battlePoint += _raisedBattlePoint;
        }

        rankManagerInit = false;
        _animationRewardTime = 0f;
        if (FighterManager.instance.IsP1Winner)
        {
            // A win also commits totalWins and grants the special reward.
            GameManager.instance.playerProfil.Commit(new object[] { new UpdateTag[] { UpdateTag.Level, UpdateTag.Xp, UpdateTag.Rank, UpdateTag.BattlePoint, UpdateTag.totalWins }, true });
            CheckSpecialReward();
        }
        else
        {
            GameManager.instance.playerProfil.Commit(new object[] { new UpdateTag[] { UpdateTag.Level, UpdateTag.Xp, UpdateTag.Rank, UpdateTag.BattlePoint }, true });
        }
        // Makes the black-screen button clickable as soon as the rewards are granted.
        blackScreenButton.interactable = true;
    }
    #endregion


    #region BlackScreen
    private void FadeOutBlackScreen(float deltaTime, float duration)
    {
        Color Color1 = Color.black;
        Color1.a = 0.7f;
        Color Color2 = Color.black;
        Color2.a = 0f;
        float percent = deltaTime / duration;
        // Past the duration the colour is left unchanged.
        if (percent <= 1.0f)
            blackScreen.color = Color.Lerp(Color1, Color2, percent);
    }

    private void FadeInBlackScreen(float deltaTime, float duration)
    {
        Color Color1 = Color.black;
        Color1.a = 0f;
        Color Color2 = Color.black;
        Color2.a = 0.7f;
        float percent = deltaTime / duration;
        // Color.Lerp clamps the percent, so calls past the duration hold the 0.7 alpha.
        blackScreen.color = Color.Lerp(Color1, Color2, percent);
    }
    #endregion

    #region AdUnity
    public void LaunchAd()
    {
        // Hides the talks, revenge, mascot and gift machine, then configures the ad timer before
        // playing.
        _stopDisplayGambling = true;
        P4TalkManager.DeactiveTalks();
        fightOption.DisableRevenge();
        minouButton.interactable = false;
        P4Animator.SetTrigger("Idle");
        gamblingAnimator.SetTrigger("Hide");
        minouAnimator.SetTrigger("HideMinou");
        P4AdTimer.Init(maxDelay, maxMultiplicator);
        StartCoroutine(ShowRewardedAd());
    }

    public IEnumerator ShowRewardedAd()
    {
        Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
        float startTime = Time.realtimeSinceStartup;
        // Wait until we're initialized, or until we time out.
        const float timeOut = 4.0f;
        // Polls each frame until ads are ready or 4 seconds of real time have passed.
        while (!Advertisement.IsReady())
        {
            yield return null;

            if (Time.realtimeSinceStartup - startTime >= timeOut)
                break;
        }

        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
        else
        {
            // Without a ready rewarded placement, the buttons are restored and an information
            // pop-up is shown.
            P4Animator.SetTrigger("ShowButtons");
            PopUpManager.Instance.Show(PopUpManager.PopUpType.Information, TranslationManager.GetTranslationStatic("CantFindAds", "Errors"), TranslationManager.GetTranslationStatic("NetworkErrorTitle", "Errors"), string.Empty);
        }
    }

    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                _adLaunched = true;
                // Attribution des Battle points
                battlePoints.text = "0";
                // The payout uses the multiplier in force before it is increased, so repeated ads
                // pay progressively more within P4AdTimer's limits.
                _raisedBattlePoint = moneyGivenFromAd * P4AdTimer.Multiplicator;
                P4AdTimer.IncreaseMultiplicator();
                // Replays the Money step, and _moneyAdReward makes Update finish right after it.
                _currentRewardStep = RewardSteps.Money;
                _moneyAdReward = true;
                GameManager.instance.playerProfil.user.battlePoint += _raisedBattlePoint;
                GameManager.instance.playerProfil.Commit(new object[] { new UpdateTag[] { UpdateTag.BattlePoint } });
                if (checkGoogleEvent != null)
                    checkGoogleEvent(GoogleEvents.GoogleEventType.WatchAd, 1);
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                // Skipped or failed ads only bring the buttons back, with no reward.
                P4Animator.SetTrigger("ShowButtons");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                P4Animator.SetTrigger("ShowButtons");
                break;
        }
    }
    #endregion

    #region EnergyAnimation
    IEnumerator AnimateEnergy()
    {
        // The animator is disabled so it cannot override the manual movement below.
        energyAnimator.enabled = false;
        RectTransform energyRect = energyGroup.GetComponent<RectTransform>();
        float time = 0;
        do
        {
            // Lerping from the current position each frame gives an easing toward the target; the
            // group also shrinks to 0.58 and fades out over one second of unscaled time.
            energyRect.anchoredPosition3D = Vector3.Lerp(energyRect.anchoredPosition3D, ressourceTarget.anchoredPosition3D, time);
            energyGroup.transform.localScale = Vector3.Lerp(new Vector3(1, 1, 1), new Vector3(0.58f, 0.58f, 0.58f), time);
            energyGroup.alpha = Mathf.Clamp(1 - time, 0, 1);
            yield return new WaitForEndOfFrame();
            time += Time.unscaledDeltaTime;
        }
        while (time <= 1f);
        // Ends the Energy step and marks the energy as given.
        SkipReward();
        _energyAlreadyGiven = true;
    }
    #endregion

    #region IEventCaller
    /// <summary>
    /// Entry point for animator events; any other argument is ignored.
    /// </summary>
    public void EventImplementation(string argument = null)
    {
        if (argument == "Energy")
        {
            StartCoroutine(AnimateEnergy());
        }
        else if (argument == "SpecialRewardGiven")
        {
            _specialAlreadyGiven = true;
        }
        else if (argument == "ShowButtons")
        {
            ShowButtons();
        }
    }
    #endregion

    #region Rewards
    private void CheckSpecialReward()
    {
        // Called only on a win; grants the opponent's special reward if one exists.
        if (Player2Mgr.instance != null)
        {
            AddAttachmentToInventory(Player2Mgr.instance.SpecialReward);
        }
    }

    public void AddAttachmentToInventory(EmailsS.Attachment attachment)
    {
        // A null or None attachment grants and displays nothing.
        if (attachment == null || attachment.type == EmailsS.AttachmentType.None)
        {
            return;
        }
        switch (attachment.type)
        {
            case EmailsS.AttachmentType.Weapon:
                // The rarity name in "other" is parsed by name, and Enum.Parse throws on an
                // unknown name; the rarity's index also selects the aura colour.
                Rarity weaponRarity = (Rarity)System.Enum.Parse(typeof(Rarity), attachment.other);
                Equipment newWeapon = GameManager.instance.weapons.GetFromId(attachment.attachmentId);
                GameManager.instance.userWeapons.Loot(newWeapon, weaponRarity);
                rewardAura.color = GameManager.instance.rarityColors.list[(int)weaponRarity];
                rewardSkin.sprite = newWeapon.Skin;
                rewardCount.text = string.Empty;
                break;
            case EmailsS.AttachmentType.Shield:
                Rarity shieldRarity = (Rarity)System.Enum.Parse(typeof(Rarity), attachment.other);
                Equipment newShield = GameManager.instance.shields.GetFromId(attachment.attachmentId);
                GameManager.instance.userShields.Loot(newShield, shieldRarity);
                rewardAura.color = GameManager.instance.rarityColors.list[(int)shieldRarity];
                rewardSkin.sprite = newShield.Skin;
                rewardCount.text = string.Empty;
                break;
            case EmailsS.AttachmentType.PassiveBonus:
                // The bonus is provisioned with the attachment count and shown with aura index 0
                // and a count label.
                PassiveBonus newBonus = GameManager.instance.passiveBonuses.GetFromId(attachment.attachmentId);
                GameManager.instance.userPassiveBonuses.ProvisionBonus(new UserPassiveBonus { count = attachment.count, name = newBonus.Name, passiveBonusId = newBonus.id }, null);
                rewardAura.color = GameManager.instance.rarityColors.list[0];
                rewardSkin.sprite = newBonus.icon;
                rewardCount.text = "x" + attachment.count.ToString();
                break;
            case EmailsS.AttachmentType.Spirit:
                // Spirits are unlocked through UnlockSpirit and shown with aura index 4.
                Spirit newSpirit = GameManager.instance.spirits.GetFromId(attachment.attachmentId);
                UnlockSpirit(newSpirit);
                rewardAura.color = GameManager.instance.rarityColors.list[4];
                rewardSkin.sprite = newSpirit.GetSkin();
                rewardCount.text = string.Empty;
                break;
            case EmailsS.AttachmentType.BattleMoney:
                // The count is passed as user state; UpdateBattleMoneyCallback adds it to the
                // profile once the update succeeds.
                GameManager.instance.playerProfil.UpdateSO(null, UpdateBattleMoneyCallback, attachment.count);
                rewardAura.color = GameManager.instance.rarityColors.list[0];
                rewardSkin.sprite = GameManager.instance.currencies.GetIcon(Currencies.Currency.Gold);
                rewardCount.text = "x" + attachment.count.ToString();
                break;
            case EmailsS.AttachmentType.Gems:
                GameManager.instance.playerProfil.UpdateSO(null, UpdateGemsCallback, attachment.count);
                rewardAura.color = GameManager.instance.rarityColors.list[0];
                rewardSkin.sprite = GameManager.instance.currencies.GetIcon(Currencies.Currency.Gems);
                rewardCount.text = "x" + attachment.count.ToString();
                break;
            case EmailsS.AttachmentType.SpiritRune:
                GameManager.instance.playerProfil.UpdateSO(null, UpdateSpiritRunesCallback, attachment.count);
                rewardAura.color = GameManager.instance.rarityColors.list[0];
                rewardSkin.sprite = GameManager.instance.currencies.GetIcon(Currencies.Currency.SpiritRune);
                rewardCount.text = "x" + attachment.count.ToString();
                break;
            case EmailsS.AttachmentType.JinraiPerchemin:
                GameManager.instance.playerProfil.UpdateSO(null, UpdateJinraiParchmentCallback, attachment.count);
                rewardAura.color = GameManager.instance.rarityColors.list[0];
                rewardSkin.sprite = GameManager.instance.currencies.GetIcon(Currencies.Currency.JinraiParchment);
                rewardCount.text = "x" + attachment.count.ToString();
                break;
            case EmailsS.AttachmentType.Chest:
                // The chest is sent as a gift message from the player to themselves, carrying the
                // attachment, rather than being opened here.
                GameManager.instance.inGameMessages.Send(new EmailsS
                {
                    senderId = GameManager.instance.playerProfil.user.userId,
                    destinationId = GameManager.instance.playerProfil.user.userId,
                    message = "##DailyRewards:DailyRewardMessage##",
                    attachment = attachment,
                    type = (int)EmailsS.MessageType.Gift,
                }, SendCallback, null, true);
                rewardAura.color = GameManager.instance.rarityColors.list[0];
                // The sprite comes from the chest chosen by level and is left unchanged when no
                // chest or skin is found.
                Chest chestTemp = GameManager.instance.chestRange.GetChestByLevel();
                if (chestTemp != null)
                {
                    ChestSkin skin = GameManager.instance.chestSkins.GetFromId(chestTemp.skinId);
                    if (skin != null)
                    {
                        rewardSkin.sprite = skin.Skin;
                    }
                }
                rewardCount.text = "x" + attachment.count.ToString();
                break;
        }
    }

    /// <summary>
    /// Créer l'esprit en base de donnée
    /// </summary>
    /// <param name="spirit"></param>
    public void UnlockSpirit(Spirit spirit)
    {
        UserSpirit userSpirit = new UserSpirit();
        userSpirit.Init(60, spirit.jinraiAffinity, spirit.id, -1, -1, -1);
        userSpirit.Name = spirit.Name;
        // The new spirit is equipped with the player's default weapon and shield.
        userSpirit.SetWeaponId(GameManager.instance.userWeapons.GetDefault(GameManager.instance.userWeapons.list).id);
        userSpirit.SetShieldId(GameManager.instance.userShields.GetDefault(GameManager.instance.userShields.list).id);
        GameManager.instance.userSpirits.CommitOne(userSpirit, UnlockSpiritCallback);
    }

    /// <summary>
    /// On update le userSpirit
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="error"></param>
    /// <param name="userState">User state représente le root du bonus dans ce cas là</param>
    public void UnlockSpiritCallback(object obj, System.Exception error, object userState)
    {
        if (error == null)
        {
            // Adds the spirit passed back as user state only when the commit succeeded.
            GameManager.instance.userSpirits.Add((UserSpirit)userState);
        }
        else
        {
            Debug.LogError("RewardAnimator:UnlockSpiritCallback:Commit userSpirit error : " + error.Message + "\n" + error.StackTrace);
        }
    }

    /// ATTACHMENT CALLBACKS
    public void UpdateBattleMoneyCallback(object obj, System.Exception error, object userState)
    {
        if (error == null)
        {
            // Adds the granted amount to the local battle points and commits only that field.
            GameManager.instance.playerProfil.user.battlePoint += (int)userState;
            GameManager.instance.playerProfil.Commit(new object[] { new UpdateTag[] { UpdateTag.BattlePoint } });
        }
        else
        {
            Debug.LogError("RewardAnimator:UpdateBattleMoneyCallback:Commit battlePoint error : " + error.Message + "\n" + error.StackTrace);
        }
    }

    public void UpdateGemsCallback(object obj, System.Exception error, object userState)
    {
        if (error == null)
        {
            // Same pattern as the battle money callback, for gems.
            GameManager.instance.playerProfil.user.gems += (int)userState;
            GameManager.instance.playerProfil.Commit(new object[] { new UpdateTag[] { UpdateTag.Gems } });
        }
        else
        {
            Debug.LogError("RewardAnimator:UpdateGemsCallback:Commit gems error : " + error.Message + "\n" + error.StackTrace);
        }
    }

    public void UpdateSpiritRunesCallback(object obj, System.Exception error, object userState)
    {
        if (error == null)
        {
            // Same pattern, for spirit runes.
            GameManager.instance.playerProfil.user.spiritRune += (int)userState;
            GameManager.instance.playerProfil.Commit(new object[] { new UpdateTag[] { UpdateTag.SpiritRune } });
        }
        else
        {
            Debug.LogError("RewardAnimator:UpdateSpiritRunesCallback:Commit spiritRune error : " + error.Message + "\n" + error.StackTrace);
        }
    }

    public void UpdateJinraiParchmentCallback(object obj, System.Exception error, object userState)
    {
        if (error == null)
        {
            // Same pattern, for Jinrai parchment.
            GameManager.instance.playerProfil.user.jinraiParchment += (int)userState;
            GameManager.instance.playerProfil.Commit(new object[] { new UpdateTag[] { UpdateTag.JinraiParchment } });
        }
        else
        {
            Debug.LogError("RewardAnimator:UpdateJinraiParchmentCallback:Commit jinraiParchment error : " + error.Message + "\n" + error.StackTrace);
        }
    }

    public void SendCallback(object obj, System.Exception error, object userState)
    {
        if (error == null)
        {
            // After the gift message is sent, the in-game messages are refreshed.
            GameManager.instance.inGameMessages.UpdateSO(null, null, null, true);
        }
        else
        {
            Debug.LogError("RewardAnimator:UpdateJinraiParchmentCallback:Commit jinraiParchment error : " + error.Message + "\n" + error.StackTrace);
        }
    }
    #endregion

    public bool CheckEventCompleted(GoogleEvents.GoogleEventType eventType)
    {
        // Only WatchAd counts as completed here, matching the event raised after a finished ad.
        if (eventType == GoogleEvents.GoogleEventType.WatchAd)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    private void SetInteractableBlackScreen(bool interactable, bool blockRaycast = true)
    {
        // Button clicks and raycast blocking are set separately, so the screen can block input
        // without being clickable.
        blackScreenButton.interactable = interactable;
        blackScreen.raycastTarget = blockRaycast;
    }
}
