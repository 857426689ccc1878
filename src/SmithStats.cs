using System;
using UnityEngine;

/// <summary>
/// The smith's rules (game data): its levels, the curves of its three bonuses by points spent
/// (percentages: xp gained, forge cost, forge time), its points and prices.
/// </summary>
[Serializable]
public class SmithStats
{
    public LevelStepCalculator.LevelSteps[] levelSteps;
    public AnimationCurve bonusXpCurve;
    public AnimationCurve bonusForgeCostCurve;
    public AnimationCurve bonusTimeCurve;
    public int maxPerBonusPoints;
    public int resetBonusCost;
    public int buySmithPoint;
    /// <summary>
    /// Gems to open slot 1, 2, 3.
    /// </summary>
    public int[] unlockPrices;
    /// <summary>
    /// Scrap to forge a stat, by rarity, and more for each forge already made on the equipment.
    /// </summary>
    public int[] forgeCosts;
    public int forgeCostPerForge;
    public int forgeXp;
    /// <summary>
    /// A gem buys this many minutes of forging.
    /// </summary>
    public int minutesPerGem;
}
