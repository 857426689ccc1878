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

    /// <summary>
    /// The stat's name and value, as shown (e.g. "Health +12").
    /// </summary>
    public string statString
    {
        get { return TranslationManager.GetTranslationStatic(modifierType.ToString(), "Stats") + " +" + statValue; }
    }

    /// <summary>
    /// Whether the value is at the top of its range for equipment of this kind and rarity.
    /// </summary>
    public bool IsStatMax(EquipmentType type, Rarity rarity)
    {
        Equipments equipments = type == EquipmentType.Weapon ? GameManager.instance.weapons : GameManager.instance.shields;
        return statValue >= equipments.stats.GetModifierRange(type, rarity, modifierType).maxRange;
    }
}
