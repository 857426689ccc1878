/*
 * Serializable equipment data: rarity, type, stat modifier ranges and a SpiriStyle that defaults
 * to NONE.
 */
using UnityEngine;

[System.Serializable]
public class EquipmentStat : BaseC {

    public Rarity rarity;
    public EquipmentType equipmentType;
    public StatModifierRange[] statModifierRanges;
    public enum SpiriStyle { ASSASSIN, MAGE, TANK, NONE}
    public SpiriStyle style = SpiriStyle.NONE;
}
