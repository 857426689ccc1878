using System;

/// <summary>
/// A participant of the boss event: its damage score and its entries of the last day.
/// </summary>
[Serializable]
public class GroupBossS
{
    public ProfilS participant;
    public int score;
    public int entryCount;
    public DateTime lastEntry;
}
