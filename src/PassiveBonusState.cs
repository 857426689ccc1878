/*
 * Condition that succeeds when the player's passive bonus state equals the expected flag, so
 * leaving passiveBonusState false tests that the bonus is inactive.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("UJKP/Fight")]
public class PassiveBonusState : Conditional
{

    public Player player;
    [Tooltip("Players, passive bonus state.")]
    public bool passiveBonusState = false;

    public override TaskStatus OnUpdate()
    {
        bool hasPassiveBonusState = FightPassiveBonusManager.BonusIsActive(player);

        return hasPassiveBonusState == passiveBonusState ? TaskStatus.Success : TaskStatus.Failure;
    }
}
