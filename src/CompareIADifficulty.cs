/*
 * Behavior tree condition that succeeds only when both shared difficulty values are set and their
 * difficulty fields are equal.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("Basic/SharedVariable")]
public class CompareIADifficulty : Conditional
{

    public SharedIADifficulty target;
    public SharedIADifficulty value;

    public override TaskStatus OnUpdate()
    {
        TaskStatus status = TaskStatus.Failure;
        // If either value is unset, the task reports Failure instead of throwing.
        if (target.Value != null && value.Value != null)
            status = (target.Value.difficulty == value.Value.difficulty) ? TaskStatus.Success : TaskStatus.Failure;
        return status;
    }
}
