/*
 * Behavior tree actions that choose jinrai and counter symbols for the bot. SetJinrai caches the
 * opponent's filled jinrai slots per task instance and queues a random one in nextJinrai. It moves
 * that jinrai into jinrai once fighter 1's doki covers its modified cost. SetJinraiType instead
 * draws a random slot whose jinrai fits a requested role and fails when none fits: attack,
 * defense, or heal, buff or debuff among magic ones. LearnedPatternReconizer looks up the player's
 * recent throws in the game's shared sequence store and records the player's actual symbol there.
 * It returns GetBenefit of the predicted symbol.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskCategory("UJKP/Jinrai")]
    public class SetJinrai : Action
    {
        [Tooltip("Jinrai to launch")]
        [SharedRequired]
        public SharedIASymbol jinrai;
        [Tooltip("Next jinrai to launch")]
        public SharedIASymbol nextJinrai;
        /// <summary>
        /// Set on the first OnStart only, so the slot scan runs once per task instance and later
        /// changes to the opponent's slots are not seen.
        /// </summary>
        private bool _initialized = false;

        /// <summary>
        /// Symbols whose opponent slot holds a jinrai, in Rock, Paper, Scissors order; holds zero
        /// to three entries.
        /// </summary>
        protected List<Symbol.SymbolType> _availableSymbols = new List<Symbol.SymbolType>();
        /// <summary>
        /// Jinrai items indexed by (int)symbol - 1, the same index used by the log line and by
        /// CheckCanLaunchJinrai.
        /// </summary>
        protected JinRai[] _symbolJinrai = new JinRai[3];

        public override void OnStart()
        {
            if (_initialized == false)
            {
                AssignAvalaibleSymbols();
                _initialized = true;
            }

            //Get next symbol to play
            if (nextJinrai.Value == null || nextJinrai.Value.symbol == Symbol.SymbolType.None)
            {
                // With no available symbols, nextJinrai stays as it was; a None symbol then fails
                // the launch check below, which clears it.
                if (_availableSymbols.Count > 0)
                {
                    nextJinrai.SetValue(new IASymbol(_availableSymbols.GetRandomItem()));
                    Debug.Log("Next jinrai to launch " + _symbolJinrai[(int)nextJinrai.Value.symbol - 1].Name);
                }
            }

            //When able to launch jinrai
            if (nextJinrai.Value != null && CheckCanLaunchJinrai(nextJinrai.Value.symbol))
            {
                // Moving the queued jinrai out empties the queue, so the next run draws a fresh
                // symbol. While doki is short, the same queued symbol is kept across runs.
                jinrai.Value = nextJinrai.Value;
                nextJinrai.SetValue(new IASymbol());
            }
        }

        public override TaskStatus OnUpdate()
        {
            return TaskStatus.Success;
        }

        /// <summary>
        /// Only filled slots are added, and each added symbol also gets its cache entry.
        /// </summary>
        private void AssignAvalaibleSymbols()
        {
            FighterInfo info = GameMode.GetOpponentInfo(-1);
            if (info.jinrai1 != null)
            {
                _availableSymbols.Add(Symbol.SymbolType.Rock);
                AssignSymbolDokiCost(Symbol.SymbolType.Rock);
            }
            if (info.jinrai2 != null)
            {
                _availableSymbols.Add(Symbol.SymbolType.Paper);
                AssignSymbolDokiCost(Symbol.SymbolType.Paper);
            }
            if (info.jinrai3 != null)
            {
                _availableSymbols.Add(Symbol.SymbolType.Scissors);
                AssignSymbolDokiCost(Symbol.SymbolType.Scissors);
            }
        }

        private void AssignSymbolDokiCost(Symbol.SymbolType symbol)
        {
            FighterInfo info = GameMode.GetOpponentInfo(-1);

            UserJinRai uj = null;
            switch (symbol)
            {
                case Symbol.SymbolType.Rock:
                    uj = info.jinrai1;
                    break;
                case Symbol.SymbolType.Paper:
                    uj = info.jinrai2;
                    break;
                case Symbol.SymbolType.Scissors:
                    uj = info.jinrai3;
                    break;
            }
            // Stores the jinrai item found by the slot's jinRaiId; callers only pass symbols whose
            // slot is filled.
            _symbolJinrai[(int)symbol - 1] = GameManager.instance.JinraisItems.GetFromId(uj.jinRaiId);
        }

        private bool CheckCanLaunchJinrai(Symbol.SymbolType symbol)
        {
            int id = (int)symbol - 1;

            if (id >= 0 && _symbolJinrai.Length > id && _symbolJinrai[id] != null)
            {
                // Launch is allowed when fighter 1's doki points reach the base cost scaled by
                // Player2's multiplier for this jinrai type and rounded. For example, cost 40 with
                // a 1.25 multiplier needs 50 points. A full doki gauge allows launch whatever the
                // cost.
                return (FighterManager.instance.Fighters[1].DokiManager.DokiPoint >= Mathf.RoundToInt(_symbolJinrai[id].dokiCost * GameManager.instance.statsManager.GetModifiedDokiCost(Player.Player2, _symbolJinrai[id].typeId)) || FighterManager.instance.Fighters[1].DokiManager.DokiPercent == 1f);
            }
            // A symbol with no cached item, such as None, clears the queued jinrai so a new one is
            // drawn next time.
            nextJinrai.SetValue(new IASymbol());
            return false;
        }
    }

    [TaskCategory("UJKP/Jinrai")]
    public class SetJinraiType : Action
    {
        public enum JinraiType
        {
            Attack,
            Defense,
            Heal,
            Buff,
            Debuff
        }

        public JinraiType jrType;
        public Player player;
        [Tooltip("Jinrai to set")]
        public SharedIASymbol jinrai;

        private TaskStatus status;

        public override void OnStart()
        {
            if (jinrai.Value == null)
            {
                jinrai.Value = new IASymbol(Symbol.SymbolType.None);
            }

            // Attack and Defense match the jinrai category directly. Every other role searches the
            // Magic jinrai and keeps only those that fit the role.
            if (jrType == JinraiType.Attack)
            {
                List<Symbol.SymbolType> potentialSymbols = GetSymbolCategoryJR(JinRaiCategory.Attack);
                if (potentialSymbols.Count == 0)
                {
                    potentialSymbols.Add(Symbol.SymbolType.None);
                }
                jinrai.Value = new IASymbol(potentialSymbols.GetRandomItem());
            }
            else if (jrType == JinraiType.Defense)
            {
                List<Symbol.SymbolType> potentialSymbols = GetSymbolCategoryJR(JinRaiCategory.Defense);
                if (potentialSymbols.Count == 0)
                {
                    potentialSymbols.Add(Symbol.SymbolType.None);
                }
                jinrai.Value = new IASymbol(potentialSymbols.GetRandomItem());
            }
            else
            {
                List<Symbol.SymbolType> potentialSymbols = GetSymbolCategoryJR(JinRaiCategory.Magic);
                potentialSymbols = CheckMagicJRType(potentialSymbols, jrType);
                if (potentialSymbols.Count == 0)
                {
                    potentialSymbols.Add(Symbol.SymbolType.None);
                }
                jinrai.Value = new IASymbol(potentialSymbols.GetRandomItem());
            }

            // The chosen symbol is written to jinrai even when it is None, so a failing run also
            // replaces any earlier choice.
            if(jinrai.Value.symbol == Symbol.SymbolType.None)
            {
                status = TaskStatus.Failure;
            }
            else
            {
                status = TaskStatus.Success;
            }
        }

        public override TaskStatus OnUpdate()
        {
            return status;
        }

        /// <summary>
        /// Player1 reads the local network fighter info and any other player reads the opponent's;
        /// empty slots never match.
        /// </summary>
        private List<Symbol.SymbolType> GetSymbolCategoryJR(JinRaiCategory category)
        {
            List<Symbol.SymbolType> potentialSymbols = new List<Symbol.SymbolType>();
            FighterInfo info = null;
            if (player == Player.Player1)
            {
                info = PhotonGameNetwork.instance.FighterInfo;
            }
            else
            {
                info = PhotonGameNetwork.instance.OpponentFighterInfo;
            }

            if (IsUserJinraiType(info.jinrai1, category))
            {
                potentialSymbols.Add(Symbol.SymbolType.Rock);
            }
            if (IsUserJinraiType(info.jinrai2, category))
            {
                potentialSymbols.Add(Symbol.SymbolType.Paper);
            }
            if (IsUserJinraiType(info.jinrai3, category))
            {
                potentialSymbols.Add(Symbol.SymbolType.Scissors);
            }

            return potentialSymbols;
        }

        /// <summary>
        /// Edits the given list in place and returns it, removing each symbol whose slot fails the
        /// heal, buff or debuff test.
        /// </summary>
        private List<Symbol.SymbolType> CheckMagicJRType(List<Symbol.SymbolType> potentialSymbols, JinraiType type)
        {
            FighterInfo info = null;
            if (player == Player.Player1)
            {
                info = PhotonGameNetwork.instance.FighterInfo;
            }
            else
            {
                info = PhotonGameNetwork.instance.OpponentFighterInfo;
            }

            if (!IsUserJinraiType(info.jinrai1, type) && potentialSymbols.Contains(Symbol.SymbolType.Rock))
            {
                potentialSymbols.Remove(Symbol.SymbolType.Rock);
            }
            if (!IsUserJinraiType(info.jinrai2, type) && potentialSymbols.Contains(Symbol.SymbolType.Paper))
            {
                potentialSymbols.Remove(Symbol.SymbolType.Paper);
            }
            if (!IsUserJinraiType(info.jinrai3, type) && potentialSymbols.Contains(Symbol.SymbolType.Scissors))
            {
                potentialSymbols.Remove(Symbol.SymbolType.Scissors);
            }

            return potentialSymbols;
        }

        private bool IsUserJinraiType(UserJinRai uj, JinRaiCategory category)
        {
            bool res = false;
            if (uj != null)
            {
                res = GameManager.instance.JinraisItems.GetCategory(uj.jinRaiId) == category;
            }
            return res;
        }

        /// <summary>
        /// Heal needs a positive power[0], Buff a non-empty statModifier[0] stat set, and Debuff a
        /// non-empty opponentStatModifier[0] set. Attack and Defense give false here, as does a
        /// missing slot or item.
        /// </summary>
        private bool IsUserJinraiType(UserJinRai uj, JinraiType type)
        {
            bool res = false;
            if (uj != null)
            {
                JinRai j = GameManager.instance.JinraisItems.GetFromId(uj.jinRaiId);
                if (j != null)
                {
                    switch (type)
                    {
                        case JinraiType.Heal:
                            res = j.power[0] > 0;
                            break;
                        case JinraiType.Buff:
                            res = j.statModifier[0].GetStatsStruct().Count > 0;
                            break;
                        case JinraiType.Debuff:
                            res = j.opponentStatModifier[0].GetStatsStruct().Count > 0;
                            break;

                    }
                }
            }
            return res;
        }
    }

    [TaskCategory("UJKP/Symbol")]
    [TaskDescription("LearnedPatternReconizer allow to search into the player list of symbol played all the time to find if the player have already did the pattern once and try to evaluate the best symbol to play to counter it.")]
    public class LearnedPatternReconizer : Action
    {
        [Tooltip("Symbol to set")]
        public SharedIASymbol symbolToPlay;
        [Tooltip("Played player symbol list")]
        public SharedIASymbolList playerSymbolList;
        [Tooltip("Player next symbol")]
        public SharedIASymbol playerSymbol;
        [Tooltip("Max symbol pattern size to seek")]
        public int patternMaxSize;


        /// <summary>
        /// Set in OnStart and returned by every OnUpdate.
        /// </summary>
        TaskStatus _status;

        public override void OnStart()
        {
            Symbol.SymbolType symbol = TryFindPattern(patternMaxSize);

            // A None result makes the task fail and leaves symbolToPlay unchanged.
            if (symbol != Symbol.SymbolType.None)
            {
                symbolToPlay.Value = new IASymbol(symbol);
                _status = TaskStatus.Success;
            }
            else
            {
                _status = TaskStatus.Failure;
            }
        }

        public override TaskStatus OnUpdate()
        {
            return _status;
        }

        /// <param name="patternSize">The size of the pattern</param>
        /// <returns>Return the symbol to play to counter the player</returns>
        private Symbol.SymbolType TryFindPattern(int patternSize)
        {
            Symbol.SymbolType symbol = Symbol.SymbolType.None;

            // With no history, or with a patternMaxSize of zero or less, the pattern falls back to
            // one element holding the enum's default value, so lookup and learning still run.
            Symbol.SymbolType[] pattern = GetLastThrow(patternSize);

            if (pattern == null || pattern.Length == 0)
            {
                pattern = new Symbol.SymbolType[1];
            }

            // The prediction is read before this throw is recorded, so the current throw teaches
            // the store without shaping this prediction.
            symbol = GameManager.instance.fightSymbolSequences.NextPredictedSymbol(pattern);

            if (playerSymbol.Value != null)
            {
                // The pattern is stored with the player's symbol from playerSymbol; when that is
                // null, nothing is learned.
                GameManager.instance.fightSymbolSequences.AddSequence(pattern, playerSymbol.Value.symbol);
            }

            return symbol.GetBenefit();
        }

        private Symbol.SymbolType[] GetLastThrow(int patternMaxSize)
        {
            if (playerSymbolList.Value != null && playerSymbolList.Value.symbolList != null && playerSymbolList.Value.symbolList.Count > 0)
            {
                List<Symbol.SymbolType> pattern = new List<Symbol.SymbolType>();
                // The size is clamped to the history length, e.g. a size of 3 with 2 recorded
                // symbols uses both.
                patternMaxSize = Mathf.Min(patternMaxSize, playerSymbolList.Value.symbolList.Count);

                int max = playerSymbolList.Value.symbolList.Count - 1;
                // Walks back from the newest symbol and then reverses. History Rock, Paper,
                // Scissors, Rock with size 3 collects Rock, Scissors, Paper and returns Paper,
                // Scissors, Rock, oldest first.
                for (int i = max; i > max - patternMaxSize; i--)
                {
                    pattern.Add(playerSymbolList.Value.symbolList[i]);
                }
                pattern.Reverse();

                return pattern.ToArray();
            }
            return null;
        }
    }
}
