using System;

/// <summary>
/// The values one stat of an equipment may take, from minRange to maxRange inclusive.
/// </summary>
[Serializable]
public class StatModifierRange
{
    public StatModifier.ModifierType modifierType;
    public int minRange;
    public int maxRange;
}
