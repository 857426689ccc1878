using System.Collections;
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

        /// <summary>
        /// Reacts for the local player: the action is pressed on the react panel after timer seconds.
        /// </summary>
        public static void ReactSymbol(SymbolFight.ActionType action, float timer)
        {
            mainInstance.StartCoroutine(React(action, timer));
        }

        private static IEnumerator React(SymbolFight.ActionType action, float timer)
        {
            yield return new WaitForSeconds(timer);
            FightSystemUI.instance.reactPanelAnimation.React((int)action);
        }
    }
}
