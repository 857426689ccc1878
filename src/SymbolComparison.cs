/*
 * Condition that tests how firstSymbol stands against secondSymbol for the chosen fight type, by
 * asking secondSymbol for the symbol it gives a benefit or disadvantage to and comparing that with
 * firstSymbol.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("UJKP/Symbol")]
[TaskDescription("Is firstSymbol has comparer to secondSymbol.\nExample : Is Paper has Benefit to Rock.")]
public class SymbolComparison : Conditional
{
    public SharedIASymbol firstSymbol;
    public SymbolFight.FightType comparer;
    public SharedIASymbol secondSymbol;

    public override TaskStatus OnUpdate()
    {
        bool hasComparer = false;
        switch (comparer)
        {
            // Benefit holds when firstSymbol equals secondSymbol's GetBenefit result; with Paper
            // first and Rock second, as in the description, Rock's benefit must be Paper.
            case SymbolFight.FightType.Benefit:
                if (secondSymbol.Value.symbol.GetBenefit() == firstSymbol.Value.symbol)
                {
                    hasComparer = true;
                }
                break;
            case SymbolFight.FightType.Disadvantage:
                if (secondSymbol.Value.symbol.GetDisadvantage() == firstSymbol.Value.symbol)
                {
                    hasComparer = true;
                }
                break;
            // Draw requires only that the two symbols are equal.
            case SymbolFight.FightType.Draw:
                if (secondSymbol.Value.symbol == firstSymbol.Value.symbol)
                {
                    hasComparer = true;
                }
                break;
        }
        // Any other fight type leaves the result false, so the task fails.
        return hasComparer ? TaskStatus.Success : TaskStatus.Failure;
    }
}
