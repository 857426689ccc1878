using System;

/// <summary>
/// An achievement of the game, known to the platform by its unicID, with the player's progress
/// (0 to 1) as the platform last told it.
/// </summary>
[Serializable]
public class AchievementItem : BaseC
{
    public string unicID;
    public string description;
    public float progress;
    public bool unlocked;

    public void FullUpdate(string name, string description, float progress, bool unlocked)
    {
        this.name = name;
        this.description = description;
        SimpleUpdate(progress, unlocked);
    }

    public void SimpleUpdate(float progress, bool unlocked)
    {
        this.progress = progress;
        this.unlocked = unlocked;
    }
}
