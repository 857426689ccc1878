using System;
using System.Collections.Generic;

/// <summary>
/// Bonuses for wearing a weapon and a shield that belong together.
/// </summary>
[Serializable]
public class EquipmentSets : MultiItemSO
{
    public List<EquipmentSet> list = new List<EquipmentSet>();

    public override void Add(BaseC item)
    {
        list.Add((EquipmentSet)item);
    }

    public override void Remove(BaseC item)
    {
        list.Remove((EquipmentSet)item);
    }

    /// <summary>
    /// The set bonus of this weapon and shield, at the lower of their two rarities; null when they
    /// make no set.
    /// </summary>
    public StatModifier GetSetStats(UserEquipment weapon, UserEquipment shield)
    {
        if (weapon == null || shield == null)
        {
            return null;
        }
        EquipmentSet set = list.Find(s => s.weaponID == weapon.equipmentId && s.shieldID == shield.equipmentId);
        return set == null ? null : set.GetStats(weapon.rarity < shield.rarity ? weapon.rarity : shield.rarity);
    }
}
