/*
 * Behavior tree condition that compares two shared integers with the chosen comparison key, with
 * intValue1 on the left and intValue2 on the right, and reports Success when the comparison holds.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("Basic/SharedVariable")]
[TaskDescription("Compare if \"intValue1\" \"comparativeKey\" \"intValue2\" \nFor example if \"1 EQ 2\"")]
public class CompareIntVariable : Conditional
{

    public SharedInt intValue1;
    public BKComparison.ComparativeKey comparativeKey;
    public SharedInt intValue2;

    public override TaskStatus OnUpdate()
    {
        return BKComparison.ComparisonTool.CheckIntComparativeKey(comparativeKey, intValue1.Value, intValue2.Value) ? TaskStatus.Success : TaskStatus.Failure;
    }
}
