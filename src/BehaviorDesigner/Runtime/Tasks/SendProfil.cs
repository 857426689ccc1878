/*
 * Behavior tree action that builds a base fighter profile from the local network fighter info,
 * sends it through the Photon network singleton and then sends a ready change, all in OnStart. It
 * succeeds on its first update.
 */
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskCategory("UJKP")]
    public class SendProfil : Action
    {
        public int profilId;

        private FighterInfo _profil;

        public override void OnStart()
        {
            _profil = IABaseProfil.GenerateBaseProfil(PhotonGameNetwork.instance.FighterInfo, null);

            PhotonGameNetwork.instance.SendProfil(_profil, true);
            PhotonGameNetwork.instance.SendReadyChanged(true, true);
        }

        public override TaskStatus OnUpdate()
        {
            return TaskStatus.Success;
        }
    }
}
