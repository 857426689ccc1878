using System;

/// <summary>
/// One stat of a StatModifier.
/// </summary>
[Serializable]
public struct StatModifierStruct
{
    public StatModifier.ModifierType modifierType;
    public int statValue;

    public StatModifierStruct(StatModifier.ModifierType modifierType, int statValue)
    {
        this.modifierType = modifierType;
        this.statValue = statValue;
    }
}
