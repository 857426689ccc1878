/*
 * Condition that succeeds when the shared fight's symbol result marks the player's fight as
 * successful.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("UJKP/Fight")]
public class PlayerReactSuccess : Conditional
{
    [SharedRequired]
    [Tooltip("Player fight react")]
    public SharedIAFight playerFight;

    public override TaskStatus OnUpdate()
    {
        return playerFight.Value.fight.symbolsFights.fightSuccess ? TaskStatus.Success : TaskStatus.Failure;
    }
}
