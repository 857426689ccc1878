using System;
using System.Collections.Generic;

/// <summary>
/// Stat bonuses of an equipment or an equipment set; a fighter's modifiers add up in StatsManager.
/// </summary>
[Serializable]
public class StatModifier
{
    public enum ModifierType
    {
        Attack,
        Defense,
        PercentAttack,
        PercentDefense,
        Health,
        DokiLevel,
        DokiGen,
        PercentDokiGen,
        CurHealth,
        PercentCurHealth
    }

    public int atkModifier;
    public int defModifier;
    public int percentAtkModifier;
    public int percentDefModifier;
    public int healthModifier;
    public int dokiLvlModifier;
    public int dokiGenModifier;
    public int percentDokiGenModifier;

    /// <summary>
    /// Kept for the whole fight (equipment) rather than for a few turns.
    /// </summary>
    public bool Permanent;

    /// <summary>
    /// Adds this modifier to the fighter's stats.
    /// </summary>
    public void Apply(Player player)
    {
        GameManager.instance.statsManager.AddModifier(player, this);
    }

    /// <summary>
    /// One entry per stat field.
    /// </summary>
    public List<StatModifierStruct> GetStatsStruct()
    {
        return new List<StatModifierStruct>
        {
            new StatModifierStruct(ModifierType.Attack, atkModifier),
            new StatModifierStruct(ModifierType.Defense, defModifier),
            new StatModifierStruct(ModifierType.PercentAttack, percentAtkModifier),
            new StatModifierStruct(ModifierType.PercentDefense, percentDefModifier),
            new StatModifierStruct(ModifierType.Health, healthModifier),
            new StatModifierStruct(ModifierType.DokiLevel, dokiLvlModifier),
            new StatModifierStruct(ModifierType.DokiGen, dokiGenModifier),
            new StatModifierStruct(ModifierType.PercentDokiGen, percentDokiGenModifier)
        };
    }

    public void SetStat(ModifierType type, int value)
    {
        switch (type)
        {
            case ModifierType.Attack: atkModifier = value; break;
            case ModifierType.Defense: defModifier = value; break;
            case ModifierType.PercentAttack: percentAtkModifier = value; break;
            case ModifierType.PercentDefense: percentDefModifier = value; break;
            case ModifierType.Health: healthModifier = value; break;
            case ModifierType.DokiLevel: dokiLvlModifier = value; break;
            case ModifierType.DokiGen: dokiGenModifier = value; break;
            case ModifierType.PercentDokiGen: percentDokiGenModifier = value; break;
        }
    }

    /// <summary>
    /// The field sum; a null side gives the other one unchanged, two nulls give null.
    /// </summary>
    public static StatModifier operator +(StatModifier x, StatModifier y)
    {
        if (x == null)
        {
            return y;
        }
        if (y == null)
        {
            return x;
        }
        return new StatModifier
        {
            atkModifier = x.atkModifier + y.atkModifier,
            defModifier = x.defModifier + y.defModifier,
            percentAtkModifier = x.percentAtkModifier + y.percentAtkModifier,
            percentDefModifier = x.percentDefModifier + y.percentDefModifier,
            healthModifier = x.healthModifier + y.healthModifier,
            dokiLvlModifier = x.dokiLvlModifier + y.dokiLvlModifier,
            dokiGenModifier = x.dokiGenModifier + y.dokiGenModifier,
            percentDokiGenModifier = x.percentDokiGenModifier + y.percentDokiGenModifier
        };
    }
}
