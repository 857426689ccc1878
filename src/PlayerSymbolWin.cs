using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("UJKP/Symbol")]
public class PlayerSymbolWin : Conditional
{

    [SharedRequired]
    [Tooltip("Last player fight")]
    public SharedIAFight playerFight;

    public override TaskStatus OnUpdate()
    {
        // A wrapper with no fight fails, but the wrapper itself must be set.
        if (playerFight.Value.fight == null)
        {
            return TaskStatus.Failure;
        }
        // Only Benefit (the player's symbol won) succeeds; every other fight type fails.
        return playerFight.Value.fight.symbolsFights.fightType == SymbolFightNetwork.FightType.Benefit ? TaskStatus.Success : TaskStatus.Failure;
    }
}
