/*
 * Runs the symbol exchange of one match between the local player and an opponent. It spawns the
 * fighters, gathers each side's symbol and optional jinrai, resolves the pair through a
 * SymbolFight, and routes the reaction result to doki regeneration, the fight interpreter and the
 * network. Control moves from StartFilling, through the UI lock events and SendSymbol, to
 * SetSymbol. Once both sides are counted, SwichToReact resolves the pair; the ReactLocked event
 * calls Fight, and the SymbolFight's EndFight event calls FightEnded. Two AnimationEnded callbacks
 * then restart the countdown. The choice fields, _lastSymbolFight and _symbolSettedNumber are
 * shared across these steps, and EndFight leads to loading the Phase4 scene.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using Spine.Unity;
using UnityEngine.UI;

public class FightSystem : MonoBehaviour
{
    /// <summary>
    /// Singleton set in Awake and cleared in OnDestroy; EndFight starts its coroutine through it.
    /// </summary>
    public static FightSystem instance;

    public PercheminManager percheminJ1, percheminJ2;
    /// <summary>
    /// Only the parents of these objects matter: DisplayFighterz destroys each roll's parent before
    /// showing the fighters.
    /// </summary>
    public GameObject[] sceneRolls;
    /// <summary>
    /// One entry per FighterManager.fighterCount, filled by InstantiateFighterz. Its Length is also
    /// the number of SetSymbol calls that close an exchange. DisplayFighterz and OnDestroy index
    /// entries 0 and 1 directly.
    /// </summary>
    private Fighterz[] fighterz;

    public RoundSetter roundSetter;
    public event System.Action FightFinished;

    /// <summary>
    /// Reaction values from the latest Fight call, reused by FightEnded and ConvertForNetwork.
    /// </summary>
    private MultiFillingColorBar.FillingValues _lastReactValue;
    /// <summary>
    /// Set by Fight when the current SymbolFight carries a jinrai, so the first FightEnded call
    /// hands off to the glyph instead of playing the result.
    /// </summary>
    private bool _jinraiPhase = false;
    /// <summary>
    /// Counts AnimationEnded callbacks; the countdown restarts only after the second one.
    /// </summary>
    private int _animationEndedCount = 0;
    public bool IsFightEnded { get { return _fightEnded; } }
    public bool debugMode = false;
    /// <summary>
    /// Absolute slot across rounds. For example, with SlotRoundsNumber 5, round 2 and slot 3 give
    /// (2-1)*5+3 = 8.
    /// </summary>
    public short CurrentSlot { get { return (short)((roundSetter.CurrentRound-1)* RoundSetter.SlotRoundsNumber + roundSetter.CurrentSlot); } }

    /// <summary>
    /// Doki amounts read once in Awake; RegenDoki picks one from the fight type and its success.
    /// </summary>
    private float _dokiAtkOk, _dokiDefOk, _dokiDrawOk, _dokiFail;

    /// <summary>
    /// Null until the first FightSymbols call. Its symbols stand in for a side that chose none.
    /// </summary>
    private SymbolFight _lastSymbolFight;
    /// <summary>
    /// True only between StartFilling and SendSymbol; the lock handlers ignore input outside that
    /// window.
    /// </summary>
    private bool _currentFilling = false;

    /// <summary>
    /// None means no symbol has been chosen yet in this exchange.
    /// </summary>
    private Symbol.SymbolType _choosenSymbolP1 = Symbol.SymbolType.None;
    private Symbol.SymbolType _choosenSymbolP2 = Symbol.SymbolType.None;
    private Symbol.SymbolType _choosenJinraiIDP1 = Symbol.SymbolType.None, _choosenJinraiIDP2 = Symbol.SymbolType.None;
    /// <summary>
    /// Jinrai objects resolved from each side's FighterInfo in SetSymbol; null when no jinrai was
    /// picked.
    /// </summary>
    private UserJinRai _choosenJinRaiP1 = null, _choosenJinRaiP2 = null;

    //Fight Field
    private int _symbolSettedNumber;

    //Fight End
    private bool _fightEnded = false;

    //Debug
    public int iterator;

    //Animation Reference
    [HideInInspector]
    public SkeletonDataAsset skeletonP1, skeletonP2;

    [HideInInspector]
    public Sprite shieldSpriteP1, hammerSpriteP1, shieldSpriteP2, hammerSpriteP2;

    public JinRaiAnimationManager jinraiAnimationManger;

    #region Accessor
    public Symbol.SymbolType LastChoosenSymbolP1 { get { return _choosenSymbolP1; } }
    public Symbol.SymbolType LastChoosenSymbolP2 { get { return _choosenSymbolP2; } }
    public Symbol.SymbolType LastChoosenJinraiP1 { get { return _choosenJinraiIDP1; } }
    public Symbol.SymbolType LastChoosenJinraiP2 { get { return _choosenJinraiIDP2; } }
    #endregion

    #region Main

    /// <summary>
    /// Resets the per-fight flags and counters, loads the four doki amounts and links the round
    /// limit to EndFight.
    /// </summary>
    private void Awake()
    {
        instance = this;
        _fightEnded = false;
        _currentFilling = false;
        _choosenSymbolP1 = Symbol.SymbolType.None;
        _choosenJinraiIDP1 = Symbol.SymbolType.None;
        _jinraiPhase = false;
        _animationEndedCount = 0;

        // Each value is looked up by its enum name in the FightSystemGameSetting entry and cast to
        // float.
        _dokiAtkOk = (float)GameManager.instance.gameSettings.GetSettingFromType("FightSystemGameSetting").GetSettingValue(FightSystemGameSetting.SettingsRef.dokiAtkOk.ToString());
        _dokiDefOk = (float)GameManager.instance.gameSettings.GetSettingFromType("FightSystemGameSetting").GetSettingValue(FightSystemGameSetting.SettingsRef.dokiDefOk.ToString());
        _dokiDrawOk = (float)GameManager.instance.gameSettings.GetSettingFromType("FightSystemGameSetting").GetSettingValue(FightSystemGameSetting.SettingsRef.dokiDrawOk.ToString());
        _dokiFail = (float)GameManager.instance.gameSettings.GetSettingFromType("FightSystemGameSetting").GetSettingValue(FightSystemGameSetting.SettingsRef.dokiFail.ToString());

        roundSetter.roundLimitReach += EndFight;
    }

    /// <summary>
    /// Needs FightSystemUI.instance to exist already. Instantiation is deferred by 0.1s through
    /// Invoke with the method name as a string, so renaming InstantiateFighterzLate silently stops
    /// it.
    /// </summary>
    public void Init()
    {
        FightSystemUI.instance.symbolPanelAnimation.SymbolLocked += SetChosenSymbolP1Timed;
        FightSystemUI.instance.symbolPanelAnimation.JinraiLocked += SetChosenJinraiP1Timed;
        FightSystemUI.instance.reactPanelAnimation.ReactLocked += Fight;

        fighterz = new Fighterz[FighterManager.instance.fighterCount];
        percheminJ1.percheminPlayer = Player.Player1;
        percheminJ2.percheminPlayer = Player.Player2;

        Invoke("InstantiateFighterzLate", 0.1f);
    }
    #endregion

    #region Events

    /// <summary>
    /// Accepts a symbol and jinrai together, and only while the window is open and neither has been
    /// set yet.
    /// </summary>
    private void symbolPanelAnimation_SymbolLocked(Symbol.SymbolType symbol, Symbol.SymbolType jinrai)
    {
        if(_currentFilling && _choosenSymbolP1==Symbol.SymbolType.None && _choosenJinraiIDP1 == Symbol.SymbolType.None)
        {
            _choosenSymbolP1 = symbol;
            _choosenJinraiIDP1 = jinrai;
        }
    }

    /// <summary>
    /// The first lock in a window wins; later locks are ignored until StartFilling clears the
    /// choice.
    /// </summary>
    private void SetChosenSymbolP1Timed(Symbol.SymbolType symbol)
    {
        if (_currentFilling && _choosenSymbolP1 == Symbol.SymbolType.None)
        {
            _choosenSymbolP1 = symbol;
        }
    }

    /// <summary>
    /// Same first-lock-wins rule as the symbol, kept separately for the jinrai.
    /// </summary>
    private void SetChosenJinraiP1Timed(Symbol.SymbolType symbol)
    {
        if (_currentFilling && _choosenJinraiIDP1 == Symbol.SymbolType.None)
        {
            _choosenJinraiIDP1 = symbol;
        }
    }

    #endregion
    #region Fighters Management

    private void InstantiateFighterzLate()
    {
        StartCoroutine(InstantiateFighterz(StateBehaviour.Enter, "InstantiateFighterz"));
    }

    /// <summary>
    /// Acts only on the Enter state with the "InstantiateFighterz" action name. All fighters are
    /// built before the single yield, so the work happens on the coroutine's first step.
    /// </summary>
    private IEnumerator InstantiateFighterz(StateBehaviour state, string actionName)
    {
        if (state == StateBehaviour.Enter && actionName == "InstantiateFighterz")
        {
            for (int i = 0; i < fighterz.Length; i++)
            {
                string skinName = FighterManager.instance.Fighters[i].ChoosenSpirit.GetSelectedSkinName();
                // The prefab comes from the chosen spirit's id and its selected skin.
                GameObject fighterPrefab = GameManager.instance.spirits.GetFromId(FighterManager.instance.Fighters[i].ChoosenSpirit.spiritId).GetSpiritGo(skinName);
                GameObject FighterzGo = Instantiate(fighterPrefab) as GameObject;
                fighterz[i] = FighterzGo.GetComponent<Fighterz>();
                SkeletonAnimator skeletonAnimator = FighterzGo.GetComponent<SkeletonAnimator>();
                // Index 0 uses the local skeletonP1 asset; every other index takes its skeleton
                // from GameMode.GetSkeleton(i).
                skeletonAnimator.skeletonDataAsset = (i == 0 ? skeletonP1 : GameMode.GetSkeleton(i));
                skeletonAnimator.Initialize(false);
                // Fighters stay hidden until DisplayFighterz shows them.
                FighterzGo.GetComponent<MeshRenderer>().enabled = false;// renderer
                fighterz[i].Display(false);
                fighterz[i].gameObject.AddComponent<ObjectPooler>();
                // Index 0 becomes Player1 (value 0), and every other index becomes the value-1
                // player.
                fighterz[i].Init((Player)(i == 0 ? 0 : 1), this);
            }
        }

        yield return null;
    }

    /// <summary>
    /// Waits 1.9s in total, removes the scene rolls and waits 0.25s more before showing both
    /// fighters. The fight is then launched locally only when no Player2Mgr exists, and readiness
    /// is always sent over the network.
    /// </summary>
    public IEnumerator DisplayFighterz()
    {
        yield return new WaitForSeconds(1f);
        yield return new WaitForSeconds(0.9f);
        for (int i = 0; i < sceneRolls.Length; i++)
        {
            Destroy(sceneRolls[i].transform.parent.gameObject);
        }
        yield return new WaitForSeconds(0.25f);
        fighterz[0].Display(true);
        fighterz[1].Display(true);

        if (Player2Mgr.instance != null)
        {
            Player2Mgr.instance.SetReady();
        }
        else
        {
            FightSystemUI.instance.LaunchFight();
        }

        PhotonGameNetwork.instance.SendReadyToFight();
    }
    #endregion

    #region Fight Phase
    /// <summary>
    /// Opens player 1's choice window and restarts the count of sides that SetSymbol has received.
    /// </summary>
    public void StartFilling()
    {
        _currentFilling = true;
        _choosenSymbolP1 = Symbol.SymbolType.None;
        _choosenJinraiIDP1 = Symbol.SymbolType.None;
        _symbolSettedNumber = 0;
    }

    /// <summary>
    /// Closes player 1's window, filling in a symbol when none was locked. After a previous fight,
    /// the panel is asked to lock the last symbol while _currentFilling is still true. Before any
    /// fight, the highest of the user's Rock, Paper and Scissors stats is used. Ties fall to the
    /// later branch. For example, Rock 5, Paper 5, Scissors 3 gives Paper, and three equal stats
    /// give Scissors.
    /// </summary>
    public void SendSymbol()
    {
        if (_choosenSymbolP1 == Symbol.SymbolType.None)
        {
            if (_lastSymbolFight != null)
            {
                FightSystemUI.instance.symbolPanelAnimation.LockSymbol(_lastSymbolFight.firstPlayerSymbol, false);
            }
            else
            {
                float valueRock = PhotonGameNetwork.instance.playerProfil.user.stats.Rock;
                float valuePaper = PhotonGameNetwork.instance.playerProfil.user.stats.Paper;
                float valueScissors = PhotonGameNetwork.instance.playerProfil.user.stats.Scissors;
                if (valueRock > valuePaper)
                {
                    if (valueRock > valueScissors)
                    {
                        _choosenSymbolP1 = Symbol.SymbolType.Rock;
                    }
                    else
                    {
                        _choosenSymbolP1 = Symbol.SymbolType.Scissors;
                    }
                }
                else
                {
                    if (valuePaper > valueScissors)
                    {
                        _choosenSymbolP1 = Symbol.SymbolType.Paper;
                    }
                    else
                    {
                        _choosenSymbolP1 = Symbol.SymbolType.Scissors;
                    }
                }
            }

        }
        // Closed before SetSymbol so that late lock events can no longer change this exchange's
        // choice.
        _currentFilling = false;
        SetSymbol(_choosenSymbolP1, _choosenJinraiIDP1, Player.Player1);
        PhotonGameNetwork.instance.SendSymbol(_choosenSymbolP1, _choosenJinraiIDP1);
    }

    /// <summary>
    /// Records one side's choice. Player2 stores both symbol and jinrai id, while Player1's symbol
    /// is already in its field, so only its jinrai object is resolved here. Once the count reaches
    /// fighterz.Length, a side still without a symbol reuses _lastSymbolFight's symbol and drops
    /// its jinrai id. That fallback reads _lastSymbolFight, so it needs a previous fight. Both
    /// parchments are then filled and the react phase starts.
    /// </summary>
    public void SetSymbol(Symbol.SymbolType symbol, Symbol.SymbolType jinrai, Player player)
    {
        // A jinrai id of None means no jinrai was picked.
        bool isJinrai = jinrai == Symbol.SymbolType.None ? false : true;
        if (player == Player.Player2)
        {
            _choosenSymbolP2 = symbol;
            _choosenJinraiIDP2 = jinrai;
            if (isJinrai)
            {
                _choosenJinRaiP2 = GetSymbolJinrai(jinrai, PhotonGameNetwork.instance.OpponentFighterInfo);
            }
            else
            {
                _choosenJinRaiP2 = null;
            }
        }
        else if (player == Player.Player1)
        {
            if (isJinrai)
            {
                _choosenJinRaiP1 = GetSymbolJinrai(jinrai, PhotonGameNetwork.instance.FighterInfo);
            }
            else
            {
                _choosenJinRaiP1 = null;
            }
        }
        _symbolSettedNumber++;

        if (_symbolSettedNumber == fighterz.Length)
        {
            //assign last symbole if null
            if (_choosenSymbolP1 == Symbol.SymbolType.None && _choosenSymbolP2 == Symbol.SymbolType.None)
            {
                _choosenSymbolP1 = _lastSymbolFight.firstPlayerSymbol;
                _choosenSymbolP2 = _lastSymbolFight.secondPlayerSymbol;
                _choosenJinraiIDP1 = Symbol.SymbolType.None;
                _choosenJinraiIDP2 = Symbol.SymbolType.None;
            }
            else if (_choosenSymbolP1 == Symbol.SymbolType.None)
            {
                _choosenSymbolP1 = _lastSymbolFight.firstPlayerSymbol;
                _choosenJinraiIDP1 = Symbol.SymbolType.None;
            }
            else if (_choosenSymbolP2 == Symbol.SymbolType.None)
            {
                _choosenSymbolP2 = _lastSymbolFight.secondPlayerSymbol;
                _choosenJinraiIDP2 = Symbol.SymbolType.None;
            }

            // Each parchment gets its side's symbol plus the resolved jinrai's catalogue category,
            // or None when there is no jinrai.
            percheminJ1.PlaceSymbol(_choosenSymbolP1, _choosenJinRaiP1!=null? GameManager.instance.JinraisItems.GetCategory(_choosenJinRaiP1.jinRaiId) : JinRaiCategory.None);
            percheminJ2.PlaceSymbol(_choosenSymbolP2, _choosenJinRaiP2 != null ? GameManager.instance.JinraisItems.GetCategory(_choosenJinRaiP2.jinRaiId) : JinRaiCategory.None);

            StartCoroutine(SwichToReact());
        }
    }

    /// <summary>
    /// Maps Rock, Paper and Scissors to jinrai slots 1, 2 and 3 of the given side's FighterInfo and
    /// returns that item's category; any other symbol gives None.
    /// </summary>
    JinRaiCategory GetJinRaiCategory(Symbol.SymbolType symbol, Player player)
    {
        switch (symbol)
        {
            case Symbol.SymbolType.Rock:
                {
                    if (player == Player.Player1)
                        return GameManager.instance.JinraisItems.GetCategory(PhotonGameNetwork.instance.FighterInfo.jinrai1.jinRaiId);
                    else
                        return GameManager.instance.JinraisItems.GetCategory(PhotonGameNetwork.instance.OpponentFighterInfo.jinrai1.jinRaiId);
                }
            case Symbol.SymbolType.Paper:
                {
                    if (player == Player.Player1)
                        return GameManager.instance.JinraisItems.GetCategory(PhotonGameNetwork.instance.FighterInfo.jinrai2.jinRaiId);
                    else
                        return GameManager.instance.JinraisItems.GetCategory(PhotonGameNetwork.instance.OpponentFighterInfo.jinrai2.jinRaiId);
                }
            case Symbol.SymbolType.Scissors:
                {
                    if (player == Player.Player1)
                        return GameManager.instance.JinraisItems.GetCategory(PhotonGameNetwork.instance.FighterInfo.jinrai3.jinRaiId);
                    else
                        return GameManager.instance.JinraisItems.GetCategory(PhotonGameNetwork.instance.OpponentFighterInfo.jinrai3.jinRaiId);
                }
        }
        return JinRaiCategory.None;
    }

    /// <summary>
    /// Shows both parchments, then after 0.25s shows the react panel and resolves the pair.
    /// </summary>
    IEnumerator SwichToReact()
    {
        percheminJ1.Show();
        percheminJ2.Show();
        yield return new WaitForSeconds(0.25f);
        FightSystemUI.instance.reactPanelAnimation.Show();
        // Only player 1's jinrai takes part in the local resolution.
        FightSymbols(_choosenSymbolP1, _choosenSymbolP2, _choosenJinRaiP1);
        yield return null;
    }

    /// <summary>
    /// Rock, Paper and Scissors map to jinrai1, jinrai2 and jinrai3; any other value, None
    /// included, gives null.
    /// </summary>
    private UserJinRai GetSymbolJinrai(Symbol.SymbolType symbol, FighterInfo info)
    {
        switch (symbol)
        {
            case Symbol.SymbolType.Rock:
                {
                    return info.jinrai1;
                }
            case Symbol.SymbolType.Paper:
                {
                    return info.jinrai2;
                }
            case Symbol.SymbolType.Scissors:
                {
                    return info.jinrai3;
                }
            default:
                {
                    return null;
                }
        }
    }

    #endregion

    /// <summary>
    /// The fight type is not read. Fighters is indexed by the player enum value.
    /// </summary>
    public void TryLaunchJinRai(SymbolFight.FightType fightType, Player player, UserJinRai userJinrai)
    {
        FighterManager.instance.Fighters[(int)player].DokiManager.LaunchJinRai(userJinrai);
    }

    /// <summary>
    /// Uses the slot within the current round, not the absolute CurrentSlot. The handler is
    /// attached after FightSymbol returns, so only an EndFight raised later reaches FightEnded.
    /// </summary>
    public void FightSymbols(Symbol.SymbolType firstSymbol, Symbol.SymbolType secondSymbol, UserJinRai jinRai = null)
    {
        SymbolFight fi = new SymbolFight(roundSetter.CurrentSlot);
        if (jinRai != null)
        {
            fi.FightSymbol(firstSymbol, secondSymbol, jinRai);
        }
        else
        {
            fi.FightSymbol(firstSymbol, secondSymbol);

        }
        _lastSymbolFight = fi;
        fi.EndFight += FightEnded;
    }

    /// <summary>
    /// Handler for ReactLocked. It stores the reaction values and shows the react feedback from the
    /// fight's React result. Doki is regenerated for player 1 only when there is no jinrai.
    /// </summary>
    private void Fight(SymbolFight.ActionType action, MultiFillingColorBar.FillingValues reactValues)
    {
        _lastReactValue = reactValues;
        // A jinrai is traced on the glyph before its fight is played out.
        _jinraiPhase = _lastSymbolFight.jinrai != null;
        FightSystemUI.instance.DisplayReact(_lastSymbolFight.React(action, _lastReactValue), _lastReactValue.category, action == SymbolFight.ActionType.Inaction);

        if (_lastSymbolFight.jinrai == null)
        {
            RegenDoki(_lastSymbolFight, Player.Player1);
        }
    }

    private void FightEnded(SymbolFight fight)
    {
        if (!_jinraiPhase)
        {
            DrawGameplayManager.GestureResult localResult = DrawGameplayManager.GetLocalGestureResult(),
                remoteResult = DrawGameplayManager.GetRemoteGestureResult();

            // A draw needs both gesture results present with equal scores; if either is null the
            // fight is not a draw.
            bool isDraw = localResult!=null && remoteResult!=null ? localResult.score == remoteResult.score : false;

            // Each parchment plays the outcome as seen against the other player.
            percheminJ1.SetFightSymbolAnimation(fight, Player.Player2, isDraw);
            percheminJ2.SetFightSymbolAnimation(fight, Player.Player1, isDraw);

            if (FightInterpretor.instance != null)
            {
                // Plays player 1's side of the fight; AnimationEnded is called back when it
                // finishes.
                FightInterpretor.instance.SendFightSymbol(fight, Player.Player1, AnimationEnded, _lastReactValue.fillingValue, _lastReactValue.category);
                if (GameManager.instance.useNetwork)
                {
                    PhotonGameNetwork.instance.SendSymbolFightAndStats(fight.fightIndex);
                }
            }
        }
        else
        {
            // The reaction won the jinrai: the glyph's trace decides it and ends the fight again;
            // a lost one ends it at once.
            _jinraiPhase = false;
            if (fight.jinRaiSuccess)
            {
                Glyph.instance.SetGlyphFight(fight);
                Glyph.instance.Launch();
            }
            else
            {
                // _jinraiPhase is already false, so this call takes the normal branch and plays
                // the result once.
                FightEnded(fight);
            }
        }
    }

    /// <summary>
    /// One callback comes from the local fight and one from ReceiveOpponentFight. The second one
    /// starts the next countdown and resets the count.
    /// </summary>
    private void AnimationEnded()
    {
        _animationEndedCount++;
        if (_animationEndedCount == 2)
        {
            StartCoroutine(FightSystemUI.instance.JankenPonAnimation());
            _animationEndedCount = 0;
        }
    }

    #region Network
    //FightList struct is using for network representation
    public SymbolFightNetwork ConvertForNetwork(int fightSlot)
    {
        // The enum casts map by underlying value, so FightType and ActionType must keep the same
        // order in SymbolFight and SymbolFightNetwork. The react values come from the latest Fight
        // call.
        SymbolFightNetwork resFight = new SymbolFightNetwork()
        {
            fightIndex = _lastSymbolFight.fightIndex,
            fightSuccess = _lastSymbolFight.fightSuccess,
            fightType = (SymbolFightNetwork.FightType)_lastSymbolFight.fightType,
            jinrai = _lastSymbolFight.jinrai,
            jinRaiSuccess = _lastSymbolFight.jinRaiSuccess,
            reactType = (SymbolFightNetwork.ActionType)_lastSymbolFight.reactType,
            firstPlayerSymbol = _lastSymbolFight.firstPlayerSymbol,
            secondPlayerSymbol = _lastSymbolFight.secondPlayerSymbol,
            damageFactor = _lastSymbolFight.damageFactor,
            successReact = _lastReactValue.fillingValue,
            categoryReact = _lastReactValue.category
        };
        return resFight;
    }
    /// <summary>
    /// SymbolFight object is using for run real fight
    /// </summary>
    public SymbolFight ConvertForGame(SymbolFightNetwork fightListNetwork)
    {
        // The inverse of ConvertForNetwork without the react fields, which ReceiveOpponentFight
        // receives as separate arguments.
        SymbolFight resFight = new SymbolFight()
        {
            fightIndex = fightListNetwork.fightIndex,
            fightSuccess = fightListNetwork.fightSuccess,
            fightType = (SymbolFight.FightType)fightListNetwork.fightType,
            jinrai = fightListNetwork.jinrai,
            jinRaiSuccess = fightListNetwork.jinRaiSuccess,
            reactType = (SymbolFight.ActionType)fightListNetwork.reactType,
            firstPlayerSymbol = fightListNetwork.firstPlayerSymbol,
            secondPlayerSymbol = fightListNetwork.secondPlayerSymbol,
            damageFactor = fightListNetwork.damageFactor,
        };
        return resFight;
    }

    /// <summary>
    /// Mirrors Fight for the opponent: doki is regenerated only without a jinrai, and the
    /// interpreter plays player 2's side with AnimationEnded as its callback.
    /// </summary>
    public void ReceiveOpponentFight(SymbolFight symFight, float successReact, int categoryReact)
    {
        if (symFight.jinrai == null)
        {
            RegenDoki(symFight, Player.Player2);
        }

        if (FightInterpretor.instance != null)
        {
            FightInterpretor.instance.SendFightSymbol(symFight, Player.Player2, AnimationEnded, successReact, categoryReact);
        }
    }
    #endregion

    /// <summary>
    /// A successful Benefit grants _dokiAtkOk, a successful Disadvantage _dokiDefOk and a
    /// successful Draw _dokiDrawOk. Any failure of these three types grants _dokiFail, and other
    /// fight types grant nothing.
    /// </summary>
    private void RegenDoki(SymbolFight fight, Player player)
    {
        switch (fight.fightType)
        {
            case SymbolFight.FightType.Benefit:
                {
                    if (fight.fightSuccess)
                    {
                        FighterManager.instance.Fighters[(int)player].DokiManager.RegenDoki(_dokiAtkOk, Vector3.zero, 1);
                    }
                    else
                    {
                        FighterManager.instance.Fighters[(int)player].DokiManager.RegenDoki(_dokiFail, Vector3.zero, 1);
                    }
                    break;
                }
            case SymbolFight.FightType.Disadvantage:
                {
                    if (fight.fightSuccess)
                    {
                        FighterManager.instance.Fighters[(int)player].DokiManager.RegenDoki(_dokiDefOk, Vector3.zero, 1);
                    }
                    else
                    {
                        FighterManager.instance.Fighters[(int)player].DokiManager.RegenDoki(_dokiFail, Vector3.zero, 1);
                    }
                    break;
                }
            case SymbolFight.FightType.Draw:
                {
                    if (fight.fightSuccess)
                    {
                        FighterManager.instance.Fighters[(int)player].DokiManager.RegenDoki(_dokiDrawOk, Vector3.zero, 1);
                    }
                    else
                    {
                        FighterManager.instance.Fighters[(int)player].DokiManager.RegenDoki(_dokiFail, Vector3.zero, 1);
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// In PVE mode a kill does not end the fight here.
    /// </summary>
    public void FighterKilled(SpiritAnimation animation)
    {
        if (GameMode.FightMode != GameMode.Mode.PVE)
        {
            EndFight();
        }
    }

    /// <summary>
    /// The flag stops JankenPonAnimation from opening new slots; the scene change follows after 3
    /// seconds.
    /// </summary>
    public void EndFight()
    {
        _fightEnded = true;
        StartCoroutine(instance.GoToP4Late(3f));
    }

    /// <summary>
    /// Used when a boss continue fails. It removes the KO display time and waits 1s before loading
    /// Phase4.
    /// </summary>
    public IEnumerator EndFightInstant()
    {
        if(GameMode.FightMode == GameMode.Mode.BossEvent)
        {
            SoundManager.PlayMusic(SoundManager.MusicSound.BossFightEnd);
        }

        FighterManager.instance.showKOTime = 0.0f;
        FighterManager.instance.EndFight();
        TextureMemoryManager.RequestParseScene();
        yield return new WaitForSeconds(1f);
        GoToP4(null, 0, null);
    }

    /// <summary>
    /// Splits the delay a quarter, a quarter, then a half. For example, time 3 gives 0.75s,
    /// fighters ended, 0.75s, tutorial step, 1.5s, then the scene load.
    /// </summary>
    internal IEnumerator GoToP4Late(float time)
    {
        yield return new WaitForSeconds(time/4f);
        FighterManager.instance.EndFight();
        TextureMemoryManager.RequestParseScene();
        yield return new WaitForSeconds(time / 4f);
        TutorialManager.TutorialNextStep("GoToP4Late");
        yield return new WaitForSeconds(time / 2f);
        GoToP4();
        yield return null;
    }

    /// <summary>
    /// FightFinished subscribers run before the Phase4 scene load is requested.
    /// </summary>
    public void GoToP4(System.Action<object> callback = null, float callBackDelay = 0, object userState = null)
    {
        if (FightFinished != null)
        {
            FightFinished();
        }
        SceneLoader.LoadSceneStatic("Phase4", callback, callBackDelay, userState);
    }

    /// <summary>
    /// Disposes and resets every atlas of both skeleton assets, unloads the assets, and clears the
    /// references and the singleton.
    /// </summary>
    private void OnDestroy()
    {
        if (skeletonP1.atlasAssets != null)
        {
            for (int i = 0; i < skeletonP1.atlasAssets.Length; i++)
            {
                skeletonP1.atlasAssets[i].GetAtlas().Dispose();
                skeletonP1.atlasAssets[i].Reset();
            }
        }
        if (skeletonP2.atlasAssets != null)
        {
            for (int i = 0; i < skeletonP2.atlasAssets.Length; i++)
            {
                skeletonP2.atlasAssets[i].GetAtlas().Dispose();
                skeletonP2.atlasAssets[i].Reset();
            }
        }
        Resources.UnloadAsset(skeletonP1);
        skeletonP1 = null;
        Resources.UnloadAsset(skeletonP2);
        skeletonP2 = null;

        jinraiAnimationManger = null;
        fighterz[0] = null;
        fighterz[1] = null;
        instance = null;
    }
}
