using System;

/// <summary>
/// A level earned by experience. The xp needed for each level follows its steps (the player's
/// PlayerProfil.LEVELSTEPS unless others are given, as the smith's), straight between its anchor
/// levels; the last anchor is the highest level.
/// </summary>
[Serializable]
public class PlayerLevelMgr
{
    public float xp;

    [NonSerialized]
    public LevelStepCalculator.LevelSteps[] steps;

    private LevelStepCalculator.LevelSteps[] Steps
    {
        get { return steps ?? PlayerProfil.LEVELSTEPS; }
    }

    public int Level
    {
        get
        {
            int level = 1;
            while (level < MaxLevel && XpAtLevel(level + 1) <= xp)
            {
                level++;
            }
            return level;
        }
    }

    private int MaxLevel
    {
        get { return Steps[Steps.Length - 1].level; }
    }

    public bool CheckIsMaxLevel()
    {
        return Level >= MaxLevel;
    }

    /// <summary>
    /// The number of levels gained.
    /// </summary>
    public int AddXp(float amount)
    {
        int before = Level;
        xp += amount;
        return Level - before;
    }

    public float GetXpInCurrentLevel()
    {
        return xp - XpAtLevel(Level);
    }

    public float GetTotalXpInCurrentLevel()
    {
        return GetTotalXpInLevel(Level);
    }

    /// <summary>
    /// The xp from level to the next one; 0 at the highest level.
    /// </summary>
    public float GetTotalXpInLevel(int level)
    {
        return level >= MaxLevel ? 0f : XpAtLevel(level + 1) - XpAtLevel(level);
    }

    /// <summary>
    /// 0 to 1 through the current level; 1 at the highest level.
    /// </summary>
    public float GetPercentLvlProgress()
    {
        float total = GetTotalXpInCurrentLevel();
        return total > 0f ? GetXpInCurrentLevel() / total : 1f;
    }

    public float GetMissingPercentLvlProgress()
    {
        return 1f - GetPercentLvlProgress();
    }

    /// <summary>
    /// Example: anchors level 1 at 0 xp and level 5 at 10000 give level 3 at 5000.
    /// </summary>
    private float XpAtLevel(int level)
    {
        LevelStepCalculator.LevelSteps[] steps = Steps;
        for (int i = 1; i < steps.Length; i++)
        {
            if (level <= steps[i].level)
            {
                LevelStepCalculator.LevelSteps a = steps[i - 1];
                LevelStepCalculator.LevelSteps b = steps[i];
                return a.xp + (b.xp - a.xp) * (float)(level - a.level) / (b.level - a.level);
            }
        }
        return steps[steps.Length - 1].xp;
    }
}
