using UnityEngine;

/// <summary>
/// What a fight gives: experience, more for a win and scaled by the opponent's level against the
/// player's, and battle points.
/// </summary>
public class FightReward : ScriptableObject
{
    public float winXp = 100f;
    public float loseXp = 30f;
    public int winBattlePoints = 50;
    public int loseBattlePoints = 10;

    /// <summary>
    /// Example: a win (100) against level 6 at level 3 gives 200.
    /// </summary>
    public float GetExperiencePoints(int playerLevel, int opponentLevel, bool win)
    {
        return (win ? winXp : loseXp) * Mathf.Max(1, opponentLevel) / Mathf.Max(1, playerLevel);
    }

    public int GetBattlePoints(bool win)
    {
        return win ? winBattlePoints : loseBattlePoints;
    }
}
