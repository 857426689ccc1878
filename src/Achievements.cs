/*
 * Keeps the achievements in a list; Add and Remove cast each BaseC to AchievementItem.
 */
using System.Collections.Generic;

/// <summary>
/// The game's achievements (Resources/Data/achievements.json).
/// </summary>
public class Achievements : MultiItemSO
{
    public List<AchievementItem> list = new List<AchievementItem>();

    public override void Add(BaseC item)
    {
        // Any other BaseC type throws InvalidCastException here.
        list.Add((AchievementItem)item);
    }

    public override void Remove(BaseC item)
    {
        list.Remove((AchievementItem)item);
    }
}
