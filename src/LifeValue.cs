/*
 * Condition that compares the selected player's life with a threshold using the chosen comparison
 * key, either as a percentage against lifePercent or as raw points against lifeAmmount.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("UJKP/Player")]
public class LifeValue : Conditional
{

    [Tooltip("Player life")]
    public Player player;
    [Tooltip("Percent or amount")]
    public bool percent = true;
    [Tooltip("Comparison")]
    public BKComparison.ComparativeKey comparativeKey;
    public int lifeAmmount;
    public float lifePercent;


    public override TaskStatus OnUpdate()
    {
        bool task = false;

        if (percent)
        {
            // The player enum is cast to an index into Fighters, so its numeric values must match
            // the order of the fighters.
            task = BKComparison.ComparisonTool.CheckFloatComparativeKey(comparativeKey, FighterManager.instance.Fighters[(int)player].LifeFighter.CurrentPercentLifePoints, lifePercent);
        }
        else
        {
            // The integer threshold is converted to float for the comparison.
            task = BKComparison.ComparisonTool.CheckFloatComparativeKey(comparativeKey, FighterManager.instance.Fighters[(int)player].LifeFighter.pCurrentLifePoints, lifeAmmount);
        }

        return task ? TaskStatus.Success : TaskStatus.Failure;
    }
}
