/*
 * Keeps one bot per PVE monster in a static list shared by all of them and lets one bot at a time
 * drive the fight. Each bot registers in SendProfil, which gives it the index of the profile it
 * adds to the manager's monsters. InitializeMonsters then starts every bot, and SetActiveMonster
 * runs the behaviour tree of the bot whose index matches and disables the rest.
 */
using UnityEngine;
using System.Collections.Generic;

namespace IALogic
{
    public class PVEMonsterBot : BaseBot {

        /// <summary>
        /// Created by the first SendProfil and set back to null when the last bot is destroyed, so
        /// the next registration starts from an empty list.
        /// </summary>
        private static List<PVEMonsterBot> _monstersInstances;
        private int _index;

        public static void InitializeMonsters() {
            for(int i = 0; i < _monstersInstances.Count; i++) {
                _monstersInstances[i].StartBehaviour();
            }
        }

        public static void SetActiveMonster(int index) {
            for(int i = 0; i < _monstersInstances.Count; i++) {
                _monstersInstances[i].SetActive(index);
            }
        }

        public void SetActive(int index) {
            if (index == _index) {
                _behaviorTree.EnableBehavior();
                // The enabled bot also becomes baseInstance, which PhotonGameNetwork checks to
                // decide whether a send goes to this bot instead of the network.
                baseInstance = this;
            }
            else {
                _behaviorTree.DisableBehavior(true);
            }
        }

        protected override void SendProfil(FighterInfo profil) {
            if (_monstersInstances == null) {
                _monstersInstances = new List<PVEMonsterBot>();
            }
            // The profile's place in the manager's monsters, which keeps every profile: an index
            // is not taken again when a monster is destroyed.
            _index = MonstersManager.instance.monsters.Count;
            _monstersInstances.Add(this);

            MonstersManager.instance.monsters.Add(profil);
        }

        protected override FighterInfo GenerateProfil(params object[] parametters) {
            return IABaseProfil.GenerateBaseProfil(MonstersManager.instance.playerInfo, parametters);
        }

        void OnDestroy() {
            if (_monstersInstances.Count > 1) {
                _monstersInstances.Remove(this);
            }
            else {
                _monstersInstances = null;
            }
        }
    }
}
