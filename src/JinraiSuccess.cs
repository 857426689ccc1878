/*
 * Condition that reports Success when the shared fight's symbol result marks the jinrai as
 * successful.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("UJKP/Jinrai")]
public class JinraiSuccess : Conditional
{

    [Tooltip("Fight react")]
    public SharedIAFight fight;

    public override TaskStatus OnUpdate()
    {
        bool hasLaunchedJinrai = false;

        // An unset shared fight gives Failure.
        if (fight.Value != null)
        {
            hasLaunchedJinrai = fight.Value.fight.symbolsFights.jinRaiSuccess;
        }
        return hasLaunchedJinrai ? TaskStatus.Success : TaskStatus.Failure;
    }
}
