/*
 * Serializable unlock requirements: a cost plus thresholds and an equipment reference, each
 * defaulting to -1 except equipmentType, which defaults to Shield.
 */
using UnityEngine;

[System.Serializable]
public class SpiritUnlockConditions : BaseC
{
    /// <summary>
    /// Private, so code outside the class cannot create one with new; it sets the same values as
    /// the field initializers.
    /// </summary>
    private SpiritUnlockConditions()
    {
        minLevel = -1;
        minCountStars = -1;
        bossIdDefeated = -1;
        minWinCount = -1;
        minCountPaper = -1;
        minCountRock = -1;
        minCountScissors = -1;
        equipmentType = EquipmentType.Shield;
        equipmentId = -1;
    }

    public int cost;
    public int minLevel = -1;
    public int minCountStars = -1;
    public int bossIdDefeated = -1;
    public int minWinCount = -1;
    public int minCountPaper = -1;
    public int minCountRock = -1;
    public int minCountScissors = -1;
    public EquipmentType equipmentType = EquipmentType.Shield;
    public int equipmentId = -1;
}
