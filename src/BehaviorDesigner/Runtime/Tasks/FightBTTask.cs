/*
 * Bot fight tasks for the rock-paper-scissors fight phase. RandomFightReact takes the player's
 * fight record from a shared variable and builds the bot's reply: the symbols swap places and,
 * unless mainBot is set, the fight type is mirrored. It attaches the jinrai named by
 * launchedJinrai and clears it, then rolls fight success and a reaction score. That score picks
 * the damage factor and react category from the fight UI's react timer. SendFight reads a reply
 * such as the one RandomFightReact writes to iaBotFight. With mainBot it turns the outcome into an
 * attack, a defence or no action for the local bot; otherwise it sends the whole record through
 * the bot network instance.
 */
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskCategory("UJKP/Fight")]
    public class RandomFightReact : Action
    {
        /// <summary>
        /// Chances are percentages: SetFightSuccess subtracts any handicap penalty, clamps the
        /// result to 0..100 and compares it with an integer roll from 0 to 99.
        /// </summary>
        public SharedFloat atkSuccessChance;
        public SharedFloat defSuccessChance;
        public SharedFloat drawSuccessChance;
        /// <summary>
        /// actionTime, minActionTime and maxActionTime are read only by SetAtkDefReactTime;
        /// actionTime must not be zero because the response time is divided by it.
        /// </summary>
        public SharedFloat actionTime;
        public SharedFloat minActionTime;
        public SharedFloat maxActionTime;
        [SharedRequired]
        [Tooltip("Player fight react")]
        public SharedIAFight playerFight;
        [SharedRequired]
        [Tooltip("IABot fight react")]
        public SharedIAFight iaFight;
        [SharedRequired]
        [Tooltip("Last jinrai choice")]
        public SharedIASymbol launchedJinrai;
        /// <summary>
        /// When true, the fight type is kept as the player's own, the handicap state is read from
        /// fighter 0 instead of fighter 1, and no draw score or reaction time is computed.
        /// </summary>
        public bool mainBot;

        public override void OnStart()
        {
            // Requires playerFight to hold a fight; the computed reply replaces iaFight's value
            // instead of editing the old one.
            iaFight.SetValue(new IAFight(ReactSymbolAndFight(playerFight.Value.fight)));
        }

        public override TaskStatus OnUpdate()
        {
            return TaskStatus.Success;
        }

        public SymFightStatsNetwork ReactSymbolAndFight(SymFightStatsNetwork fightList)
        {
            SymFightStatsNetwork fights = new SymFightStatsNetwork();
            fights.symbolsFights = new SymbolFightNetwork();

            //Set fight symbol
            if(mainBot == false)
            {
                // For the opponent bot, Benefit and Disadvantage trade places. In both branches
                // the player's first and second symbols are swapped.
                fights.symbolsFights.fightType = GetOpponentFightType(fightList.symbolsFights.fightType);
                fights.symbolsFights.firstPlayerSymbol = fightList.symbolsFights.secondPlayerSymbol;
                fights.symbolsFights.secondPlayerSymbol = fightList.symbolsFights.firstPlayerSymbol;
            }
            else
            {
                fights.symbolsFights.fightType = fightList.symbolsFights.fightType;
                fights.symbolsFights.firstPlayerSymbol = fightList.symbolsFights.secondPlayerSymbol;
                fights.symbolsFights.secondPlayerSymbol = fightList.symbolsFights.firstPlayerSymbol;
            }

            //Set jinrai
            UserJinRai uj = GetSymbolJinrai(launchedJinrai.Value.symbol);
            // launchedJinrai is consumed here: it is reset to an empty IASymbol right after being
            // read, so one launched jinrai is attached to one fight only.
            launchedJinrai.SetValue(new IASymbol());

            fights.symbolsFights.jinrai = uj;
            // Default jinrai outcome: it succeeds only when the fight type is Benefit and the
            // symbol mapped to a filled slot. The draw branches below can override this.
            fights.symbolsFights.jinRaiSuccess = fights.symbolsFights.fightType == SymbolFightNetwork.FightType.Benefit && uj != null;

            //Set naturaly react
            SetFightSuccess(ref fights);

            // Penalty factor taken from the reactNokFactor entry of FightSystemGameSetting; it is
            // used on a 0.5 draw for the opponent bot and on any failed non-draw fight.
            float damageFactor = (float)GameManager.instance.gameSettings.GetSettingFromType("FightSystemGameSetting").GetSettingValue(FightSystemGameSetting.SettingsRef.reactNokFactor.ToString());

            //Set fight success and react power
            if (fights.symbolsFights.fightSuccess)
            {
                //When the two fighters do a draw
                if (fights.symbolsFights.fightType == SymbolFightNetwork.FightType.Draw &&
                    mainBot == false)
                {
                    // Draw outcome comes from the drawing scores: 0 when the remote score is
                    // higher or the player drew nothing, otherwise 0.5, ties included. Jinrai
                    // succeeds only on 0.
                    float val = DrawGameplayManager.GetLocalGestureResult() == null || DrawGameplayManager.GetRemoteGestureResult().score > DrawGameplayManager.GetLocalGestureResult().score ? 0f : 0.5f;
                    fights.symbolsFights.successReact = val;
                    if(fights.symbolsFights.jinrai != null)
                    {
                        fights.symbolsFights.jinRaiSuccess = val == 0f;
                    }
                }
                else if(mainBot == false)
                {
                    // A successful non-draw fight for the opponent bot gets its reaction score
                    // from a random response time.
                    SetAtkDefReactTime(ref fights);
                }

                // Only the opponent bot's 0.5 draw uses the fixed penalty factor. Every other
                // successful case samples the react timer at 1 - successReact, e.g. successReact
                // 0.75 samples it at 0.25.
                if(fights.symbolsFights.successReact == 0.5f && 
                    fights.symbolsFights.fightType == SymbolFightNetwork.FightType.Draw &&
                    mainBot == false)
                {
                    //Lost draw
                    fights.symbolsFights.damageFactor = damageFactor;
                }
                else
                {
                    fights.symbolsFights.damageFactor = FightSystemUI.instance.reactPanelAnimation.reactTimer.GetCategoryValueAt(1f - fights.symbolsFights.successReact);
                }
                
                // The category is read at the same 1 - successReact position as the damage factor,
                // so the two always match.
                fights.symbolsFights.categoryReact = FightSystemUI.instance.reactPanelAnimation.reactTimer.GetCategoryAt(1f - fights.symbolsFights.successReact);
            }
            else
            {
                // A failed draw is always a 0.5 result with no jinrai success, and it leaves
                // damageFactor and categoryReact as the fresh record holds them. A failed attack
                // or defence scores 0 and takes the penalty factor.
                if (fights.symbolsFights.fightType == SymbolFightNetwork.FightType.Draw)
                {
                    float val = 0.5f;
                    fights.symbolsFights.successReact = val;
                    if (fights.symbolsFights.jinrai != null)
                    {
                        fights.symbolsFights.jinRaiSuccess = val == 0f;
                    }
                }
                else
                {
                    fights.symbolsFights.successReact = 0f;
                    fights.symbolsFights.damageFactor = damageFactor;
                }
            }
            return fights;
        }

        /// <summary>
        /// Benefit and Disadvantage swap, and any other value becomes Draw.
        /// </summary>
        private SymbolFightNetwork.FightType GetOpponentFightType(SymbolFightNetwork.FightType fightType)
        {
            SymbolFightNetwork.FightType ft;

            if(fightType == SymbolFightNetwork.FightType.Benefit)
            {
                ft = SymbolFightNetwork.FightType.Disadvantage;
            }
            else if (fightType == SymbolFightNetwork.FightType.Disadvantage)
            {
                ft = SymbolFightNetwork.FightType.Benefit;
            }
            else
            {
                ft = SymbolFightNetwork.FightType.Draw;
            }

            return ft;
        }

        /// <summary>
        /// Rock, Paper and Scissors map to the opponent info's jinrai1, jinrai2 and jinrai3 slots.
        /// Any other symbol, or an empty slot, yields null.
        /// </summary>
        private UserJinRai GetSymbolJinrai(Symbol.SymbolType symbol)
        {
            FighterInfo info = GameMode.GetOpponentInfo(-1);
            switch (symbol)
            {
                case Symbol.SymbolType.Rock:
                    return info.jinrai1;
                case Symbol.SymbolType.Paper:
                    return info.jinrai2;
                case Symbol.SymbolType.Scissors:
                    return info.jinrai3;
            }
            return null;
        }

        /// <summary>
        /// Virtual, so a subclass may replace the roll. The ReactTimerHandicap state on the checked
        /// fighter lowers every chance by the reactTimerFailScore setting.
        /// </summary>
        protected virtual void SetFightSuccess(ref SymFightStatsNetwork fights)
        {
            //Add Timer Boost power
            int bonusDifficulty = 0;
            bool debuff = FighterManager.instance.Fighters[mainBot == true ? 0 : 1].barAnimator.IsPlayerStateActive("ReactTimerHandicap");
            if (debuff)
            {
                bonusDifficulty = (int)GameManager.instance.gameSettings.GetSettingFromType("FightSystemGameSetting").GetSettingValue(FightSystemGameSetting.SettingsRef.reactTimerFailScore.ToString());
            }

            // With int arguments Random.Range excludes the upper bound, so the roll is 0..99. For
            // example, atkSuccessChance 70 with a 20 penalty becomes 50 and succeeds on rolls 0 to
            // 49. A chance of 100 or more always succeeds, and 0 or less never does. A fight type
            // matching no case leaves fightSuccess untouched.
            float random = Random.Range(0, 100);
            switch (fights.symbolsFights.fightType)
            {
                case SymbolFightNetwork.FightType.Benefit:
                    fights.symbolsFights.fightSuccess = random < Mathf.Clamp(atkSuccessChance.Value - bonusDifficulty, 0f, 100f);
                    break;
                case SymbolFightNetwork.FightType.Disadvantage:
                    fights.symbolsFights.fightSuccess = random < Mathf.Clamp(defSuccessChance.Value - bonusDifficulty, 0f, 100f);
                    break;
                case SymbolFightNetwork.FightType.Draw:
                    fights.symbolsFights.fightSuccess = random < Mathf.Clamp(drawSuccessChance.Value - bonusDifficulty, 0f, 100f);
                    break;
            }
        }

        protected virtual void SetAtkDefReactTime(ref SymFightStatsNetwork fights)
        {
            // successReact is the share of actionTime left after the random response: with
            // actionTime 3 and a response of 0.75, 1 - 0.75 / 3 = 0.75. A response longer than
            // actionTime gives a negative score.
            float responseTime = Random.Range(minActionTime.Value, maxActionTime.Value);
            fights.symbolsFights.successReact = 1f - (responseTime / actionTime.Value);
        }
    }

    [TaskCategory("UJKP/Fight")]
    public class SendFight : Action
    {
        [SharedRequired]
        public SharedIAFight iaPlayerFight;
        [SharedRequired]
        public SharedIAFight iaBotFight;
        [SharedRequired]
        [Tooltip("Jinrai to send")]
        public SharedIASymbol jinrai;
        public bool mainBot;

        public override void OnStart()
        {
            // The bot record always carries the modifier stats at index 1 of the stats manager,
            // before either branch runs.
            iaBotFight.Value.fight.statMod = GameManager.instance.statsManager._modifierStats[1];
            if (mainBot)
            {
                SymbolFight.ActionType actiontype = SymbolFight.ActionType.Inaction;
                // With the bot succeeding, a player Benefit gives Attack and a Disadvantage gives
                // Defend. On failure both are reversed. A Draw keeps Inaction, and then nothing is
                // triggered.
                if (iaBotFight.Value.fight.symbolsFights.fightSuccess && iaPlayerFight.Value.fight.symbolsFights.fightType != SymbolFightNetwork.FightType.Draw)
                {
                    if (iaPlayerFight.Value.fight.symbolsFights.fightType == SymbolFightNetwork.FightType.Benefit)
                    {
                        actiontype = SymbolFight.ActionType.Attack;
                    }
                    else
                    {
                        actiontype = SymbolFight.ActionType.Defend;
                    }
                }
                else if (iaPlayerFight.Value.fight.symbolsFights.fightType != SymbolFightNetwork.FightType.Draw)
                {
                    if (iaPlayerFight.Value.fight.symbolsFights.fightType == SymbolFightNetwork.FightType.Benefit)
                    {
                        actiontype = SymbolFight.ActionType.Defend;
                    }
                    else
                    {
                        actiontype = SymbolFight.ActionType.Attack;
                    }
                }

                if (actiontype != SymbolFight.ActionType.Inaction)
                {
                    // The timer shrinks as the reaction score grows: successReact 0.75 gives (1 -
                    // 0.75) * 3 = 0.75, and 0 gives 3.
                    float randomTimer = (-iaBotFight.Value.fight.symbolsFights.successReact + 1f) * 3f;
                    IALogic.MainBot.ReactSymbol(actiontype, randomTimer);
                }
            }
            else
            {
                // The opponent bot sends the full record, including the stat modifiers set above,
                // instead of reacting locally.
                IALogic.BaseBot.baseInstance.SendSymbolFightAndStats(iaBotFight.Value.fight);
            }
        }

        public override TaskStatus OnUpdate()
        {
            return TaskStatus.Success;
        }
    }
}
