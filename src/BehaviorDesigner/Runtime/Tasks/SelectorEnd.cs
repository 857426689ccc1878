/*
 * Behavior tree action that does nothing in OnStart and succeeds on its first update.
 */
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    public class SelectorEnd : Action
    {
        public override void OnStart()
        {
        }

        public override TaskStatus OnUpdate()
        {
            return TaskStatus.Success;
        }
    }
}
