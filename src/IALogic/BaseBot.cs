/*
 * Drives an AI opponent through a Behavior Designer tree on the same GameObject. StartBot looks up
 * a profile by ID, builds a fighter profile from it, writes the tree's IADifficulty variable,
 * plugs the profile's strategy trees into named reference tasks, and sends the profile and ready
 * state over the network. StartBehaviour then enables the tree, subscribes to slot-ended
 * notifications and starts a coroutine that adds the symbol and jinrai strategies, restarts the
 * tree and raises behaviourEnabled. StartBot has to succeed before StartBehaviour, because the
 * coroutine reads the stored profile. Receive methods forward game events into the tree as named
 * events, and Send methods pass the bot's choices to the network.
 */
using UnityEngine;
using System.Collections;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using System;

namespace IALogic
{
    public class BaseBot : MonoBehaviour
    {

        /// <summary>
        /// Set by each Awake and set to null by OnDestroy.
        /// </summary>
        public static BaseBot baseInstance = null;

        /// <summary>
        /// Raised at the end of SetupSymbolTree, once the tree has been restarted with the symbol
        /// strategies.
        /// </summary>
        public event Action behaviourEnabled;

        /// <summary>
        /// Assigned on every StartBot call, so a failed lookup leaves it null; SetupSymbolTree
        /// later reads its symbol and jinrai strategies.
        /// </summary>
        protected BTProfil _lastProfil = null;

        /// <summary>
        /// Starts as a default symbol so LastPlayerSymbol is non-null before OnDestroy.
        /// </summary>
        protected IASymbol _lastPlayerSymbol = new IASymbol();
        public IASymbol LastPlayerSymbol
        {
            get
            {
                return _lastPlayerSymbol;
            }
        }

        /// <summary>
        /// Fetched from this GameObject in Awake; every tree operation in this class goes through
        /// it.
        /// </summary>
        protected BehaviorTree _behaviorTree = null;

        public BTProfils profils;
        /// <summary>
        /// Written only when StartBot finds the profile.
        /// </summary>
        private int _profilID;
        public int ProfilID
        {
            get
            {
                return _profilID;
            }
        }

        /// <summary>
        /// Written only when StartBot succeeds; it stays null when StartBot is called without a
        /// rule.
        /// </summary>
        private IADisplayRule _displayRule = null;
        public IADisplayRule Rule
        {
            get
            {
                return _displayRule;
            }
        }

        protected IABase.IADifficulty _iaDifficulty;

        /// <summary>
        /// Becomes true only at the end of a successful StartBot, after the profile has been sent.
        /// </summary>
        protected bool _started = false;
        public bool Started
        {
            get
            {
                return _started;
            }
        }

        /// <summary>
        /// Virtual; an override that skips the base call leaves _behaviorTree null and every later
        /// tree call fails.
        /// </summary>
        protected virtual void Awake()
        {
            baseInstance = this;
            _behaviorTree = GetComponent<BehaviorTree>();
            _started = false;
        }

        /// <summary>
        /// Drops the stored references and every behaviourEnabled subscriber.
        /// </summary>
        void OnDestroy()
        {
            baseInstance = null;
            _lastProfil = null;
            _behaviorTree = null;
            profils = null;
            _displayRule = null;
            _lastPlayerSymbol = null;
            behaviourEnabled = null;
        }

        /// <summary>
        /// Start IA.
        /// </summary>
        /// <param name="profilID"></param>
        /// <param name="iaRule"></param>
        public void StartBot(int profilID, IADisplayRule iaRule = null)
        {
            // A null result takes the else branch, which leaves ProfilID, Rule and Started
            // unchanged.
            _lastProfil = profils.GetFromId(profilID);

            if (_lastProfil != null)
            {

                // The profile's extra parameters go to GenerateProfil, which subclasses can
                // override.
                object[] profilInfos = _lastProfil.GetProfil();
                FighterInfo profil = GenerateProfil(profilInfos);

                _iaDifficulty = _lastProfil.iaDifficulty;
                // The tree reads difficulty from its shared variable named IADifficulty, so this
                // name must match the variable defined in the tree.
                _behaviorTree.SetVariableValue("IADifficulty", new IADifficulty(_lastProfil.iaDifficulty));

                // Setting behavior tree reference task.
                BehaviorTreeReference startFight = _behaviorTree.FindTaskWithName("Start Fight") as BehaviorTreeReference;
                // Each named reference task is optional: if the lookup finds nothing, or the task
                // is not a BehaviorTreeReference, the cast gives null and that strategy is
                // skipped, so renaming a task in the tree drops its strategy without an error.
                if (startFight != null)
                {
                    startFight.externalBehaviors = new ExternalBehavior[] { _lastProfil.fightBeginsTree };
                }

                BehaviorTreeReference symbolSTrategy = _behaviorTree.FindTaskWithName("Symbol Strategy") as BehaviorTreeReference;
                if (symbolSTrategy != null)
                {
                    symbolSTrategy.externalBehaviors = new ExternalBehavior[] { _lastProfil.symbolStrategy };
                }

                BehaviorTreeReference fightStrategy = _behaviorTree.FindTaskWithName("Fight Strategy") as BehaviorTreeReference;
                if (fightStrategy != null)
                {
                    fightStrategy.externalBehaviors = new ExternalBehavior[] { _lastProfil.fightStrategy };
                }

                BehaviorTreeReference drawStrategy = _behaviorTree.FindTaskWithName("Draw Strategy") as BehaviorTreeReference;
                if (drawStrategy != null)
                {
                    drawStrategy.externalBehaviors = new ExternalBehavior[] { _lastProfil.drawStrategy };
                }

                BehaviorTreeReference slotEnded = _behaviorTree.FindTaskWithName("Slot Ended") as BehaviorTreeReference;
                if (slotEnded != null)
                {
                    slotEnded.externalBehaviors = new ExternalBehavior[] { _lastProfil.slotEndedTree };
                }
                // The special reward is set only when a Player2Mgr instance exists.
                if (Player2Mgr.instance != null)
                {
                    Player2Mgr.instance.SetSpecialReward(_lastProfil.specialReward);
                }

                // The profile goes out before _started is set, so Started is still false during
                // sending.
                SendProfil(profil);

                _profilID = profilID;
                _displayRule = iaRule;
                _started = true;
            }
            else
            {
                Debug.LogError("BaseBot: Can't find profil : Profils(" + _lastProfil + "), ProfilID(" + profilID + ")");
            }
        }

        /// <summary>
        /// Sends Profil over network.
        /// </summary>
        /// <param name="profil">The profil to send.</param>
        protected virtual void SendProfil(FighterInfo profil)
        {
            PhotonGameNetwork.instance.SendProfil(profil, true);
            PhotonGameNetwork.instance.SendReadyChanged(true, true);
        }

        /// <summary>
        /// Generate the Bot profil.
        /// </summary>
        /// <param name="parametters">Additionnal parameters for the new profil.</param>
        /// <returns>The profil generated.</returns>
        protected virtual FighterInfo GenerateProfil(object[] parametters)
        {
            // Combines the local network FighterInfo with the profile parameters.
            return IABaseProfil.GenerateBaseProfil(PhotonGameNetwork.instance.FighterInfo, parametters);
        }


        private void ReceiveSlotEnded(int slot)
        {
            // The slot number is dropped; the tree gets only a parameterless ReceiveSlotEnded
            // event.
            _behaviorTree.SendEvent("ReceiveSlotEnded");
        }

        /// <summary>
        /// Each call adds another slotEnded subscription, so ReceiveSlotEnded runs once per call
        /// for each slot end.
        /// </summary>
        public void StartBehaviour()
        {
            _behaviorTree.EnableBehavior();
            RoundSetter.instance.slotEnded += ReceiveSlotEnded;
            StartCoroutine(SetupSymbolTree());
        }

        IEnumerator SetupSymbolTree()
        {
            // The tree is enabled first, and the reference tasks are looked up only after this 0.2
            // s delay.
            yield return new WaitForSeconds(0.2f);

            // Setting behavior tree reference task.
            BehaviorTreeReference chooseSymbolTask = _behaviorTree.FindTaskWithName("Choose Symbol") as BehaviorTreeReference;
            if (chooseSymbolTask != null)
            {
                chooseSymbolTask.externalBehaviors = new ExternalBehavior[] { _lastProfil.symbolStrategySymbol };
            }

            BehaviorTreeReference chooseJinraiTask = _behaviorTree.FindTaskWithName("Choose Jinrai") as BehaviorTreeReference;
            if (chooseJinraiTask != null)
            {
                chooseJinraiTask.externalBehaviors = new ExternalBehavior[] { _lastProfil.symbolStrategyJinrai };
            }

            // Disabling and then re-enabling after a second 0.2 s pause restarts the tree, so it
            // runs with the choose-symbol and choose-jinrai strategies just assigned.
            _behaviorTree.DisableBehavior();
            //Temporizing reload
            yield return new WaitForSeconds(0.2f);
            _behaviorTree.EnableBehavior();

            // Listeners are notified only after the second enable, about 0.4 s after
            // StartBehaviour.
            if (behaviourEnabled != null)
            {
                behaviourEnabled();
            }
        }

        public virtual void ReceiveSymbolFightAndStats(SymFightStatsNetwork fightList)
        {
            // The event name must match the eventName a receiving task in the tree registers for.
            _behaviorTree.SendEvent<SymFightStatsNetwork>("ReceiveSymbolFightAndStats", fightList);
        }

        public virtual void ReceiveSymbol(Symbol.SymbolType symbol, bool jinraiLaunched)
        {
            // jinraiLaunched is not forwarded; only the symbol reaches the tree.
            _behaviorTree.SendEvent<Symbol.SymbolType>("ReceiveSymbol", symbol);
        }

        public virtual void ReceiveDrawGameplayGesture()
        {
            _behaviorTree.SendEvent("ReceiveDrawGameplayGesture");
        }

        public virtual void SendDrawGameplayGesture(DrawGameplayManager.GestureResult gestureResult)
        {
            PhotonGameNetwork.instance.SendDrawGameplayGesture(gestureResult, true);
        }

        public virtual void SendSymbolFightAndStats(SymFightStatsNetwork fight)
        {
            PhotonGameNetwork.instance.SendSymbolFightAndStats(fight, true);
        }

        /// <summary>
        /// Both the symbol and the jinrai go out in a single network call.
        /// </summary>
        public virtual void SendSymbol(Symbol.SymbolType symbol, Symbol.SymbolType jinrai)
        {
            PhotonGameNetwork.instance.SendSymbol(symbol, jinrai, true);
        }
    }
}
