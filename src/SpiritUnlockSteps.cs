/*
 * Works out what the next spirit unlock costs and which of its conditions the player already
 * meets. GetStep picks the step for the number of spirits owned, and both public queries go
 * through it. The conditions are checked against the live profile and the owned equipment held by
 * GameManager. Each one becomes a translated line from the SpiritUnlock table, with %value% filled
 * in.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// What unlocking one more spirit takes, by the number of spirits the player already has: the
/// last step goes on for every further spirit.
/// </summary>
[Serializable]
public class SpiritUnlockSteps : MultiItemSO
{
    /// <summary>
    /// One line of the unlock panel: the condition's text and whether it is met.
    /// </summary>
    public struct ConditionsDisplayInfo
    {
        public bool isAchieved;
        public string conditionString;
    }

    public List<SpiritUnlockConditions> list = new List<SpiritUnlockConditions>();

    public override void Add(BaseC item)
    {
        list.Add((SpiritUnlockConditions)item);
    }

    public override void Remove(BaseC item)
    {
        list.Remove((SpiritUnlockConditions)item);
    }

    private SpiritUnlockConditions GetStep(int spiritCount)
    {
        // The count is clamped to the last index. For example, with three steps and five spirits
        // owned, Math.Min(5, 2) gives step 2. An empty list gives null.
        return list.Count == 0 ? null : list[Math.Min(spiritCount, list.Count - 1)];
    }

    public int GetCurrentSpiritCost(int spiritCount)
    {
        SpiritUnlockConditions step = GetStep(spiritCount);
        // With no steps defined, unlocking costs nothing.
        return step == null ? 0 : step.cost;
    }

    /// <summary>
    /// The step's conditions on the player's level, wins, symbols played and owned equipment (a -1
    /// condition is unused), each with whether the player meets it. The profile keeps no stars
    /// nor defeated bosses, so those conditions are not listed.
    /// </summary>
    public ConditionsDisplayInfo[] GetConditionsDisplay(int spiritCount)
    {
        List<ConditionsDisplayInfo> conditions = new List<ConditionsDisplayInfo>();
        SpiritUnlockConditions step = GetStep(spiritCount);
        if (step == null)
        {
            // An empty array rather than null, so callers can loop over the result without a
            // check.
            return conditions.ToArray();
        }
        UserNetwork user = GameManager.instance.playerProfil.user;
        // A negative threshold switches the condition off. Each check is inclusive: a minimum of
        // 10 wins is met at exactly 10.
        if (step.minLevel >= 0)
        {
            conditions.Add(Condition(user.level.Level >= step.minLevel, "MinLevel", step.minLevel));
        }
        if (step.minWinCount >= 0)
        {
            conditions.Add(Condition(user.totalWins >= step.minWinCount, "MinWinCount", step.minWinCount));
        }
        if (step.minCountRock >= 0)
        {
            conditions.Add(Condition(user.stats.Rock >= step.minCountRock, "MinCountRock", step.minCountRock));
        }
        if (step.minCountPaper >= 0)
        {
            conditions.Add(Condition(user.stats.Paper >= step.minCountPaper, "MinCountPaper", step.minCountPaper));
        }
        if (step.minCountScissors >= 0)
        {
            conditions.Add(Condition(user.stats.Scissors >= step.minCountScissors, "MinCountScissors", step.minCountScissors));
        }
        if (step.equipmentId >= 0)
        {
            // The step's equipmentType chooses both the owned list and the catalogue; any type
            // other than Weapon reads the shields.
            UserEquipments owned = step.equipmentType == EquipmentType.Weapon ? GameManager.instance.userWeapons : GameManager.instance.userShields;
            Equipments equipments = step.equipmentType == EquipmentType.Weapon ? GameManager.instance.weapons : GameManager.instance.shields;
            Equipment equipment = equipments.GetFromId(step.equipmentId);
            // Any owned entry with the step's equipment id meets the condition.
            bool achieved = owned.list.Exists(e => e.equipmentId == step.equipmentId);
            conditions.Add(new ConditionsDisplayInfo
            {
                isAchieved = achieved,
                conditionString = TranslationManager.GetTranslationStatic("Equipment", "SpiritUnlock").Replace("%value%", equipment != null ? equipment.name : string.Empty)
            });
        }
        return conditions.ToArray();
    }

    /// <summary>
    /// The key names the text in the SpiritUnlock table, and the threshold number replaces its
    /// %value%.
    /// </summary>
    private static ConditionsDisplayInfo Condition(bool achieved, string key, int value)
    {
        return new ConditionsDisplayInfo
        {
            isAchieved = achieved,
            conditionString = TranslationManager.GetTranslationStatic(key, "SpiritUnlock").Replace("%value%", value.ToString())
        };
    }
}
