using System;
using System.Collections.Generic;

/// <summary>
/// The stat ranges of equipment, by equipment type and rarity.
/// </summary>
[Serializable]
public class EquipmentStats : MultiItemSO
{
    public List<EquipmentStat> list = new List<EquipmentStat>();

    public override void Add(BaseC item)
    {
        list.Add((EquipmentStat)item);
    }

    public override void Remove(BaseC item)
    {
        list.Remove((EquipmentStat)item);
    }

    /// <summary>
    /// The range of one stat; an empty range (0 to 0) when none is defined.
    /// </summary>
    public StatModifierRange GetModifierRange(EquipmentType equipmentType, Rarity rarity, StatModifier.ModifierType modifierType)
    {
        EquipmentStat stat = list.Find(s => s.equipmentType == equipmentType && s.rarity == rarity);
        StatModifierRange range = stat == null ? null : Array.Find(stat.statModifierRanges, r => r.modifierType == modifierType);
        return range ?? new StatModifierRange { modifierType = modifierType };
    }
}
