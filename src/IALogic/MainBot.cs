using UnityEngine;
using BehaviorDesigner.Runtime;

namespace IALogic
{
    /// <summary>
    /// The bot that plays for the local player (demo mode): its behaviour tree starts with the
    /// fight.
    /// </summary>
    public class MainBot : MonoBehaviour
    {
        public static MainBot mainInstance = null;

        private void Awake()
        {
            mainInstance = this;
        }

        private void OnDestroy()
        {
            if (mainInstance == this)
            {
                mainInstance = null;
            }
        }

        public void StartBehaviour()
        {
            GetComponent<BehaviorTree>().EnableBehavior();
        }
    }
}
