/*
 * Behavior tree action that applies its stat modifier to the chosen player once, in OnStart, then
 * succeeds on its first update.
 */
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskCategory("UJKP/General")]
    public class ApplyModifier : Action
    {
        public Player player;
        public StatModifier statModifier;

        public override void OnStart()
        {
            statModifier.Apply(player);
        }

        public override TaskStatus OnUpdate()
        {
            return TaskStatus.Success;
        }
    }
}
