using System;
using UnityEngine;

/// <summary>
/// An achievement backend: fills GameManager.achievements once the player is signed in, and
/// reports progress on an achievement that GetAchievement found.
/// </summary>
public abstract class AchievementBase : MonoBehaviour
{
    protected virtual void OnAuthenticated()
    {
        Debug.Log("Achievements updated : " + GameManager.instance.achievements.list.Count);
    }

    public abstract object GetAchievement(string unicId);

    public abstract void UpdateAchievement(object achievement, int steps = 1, Action<bool> callBack = null);

    protected virtual void OnLevelWasLoaded(int level)
    {
    }
}
