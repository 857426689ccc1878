using System;

/// <summary>
/// The server's boss event: the boss's life, its level pool, and every participant's group.
/// </summary>
[Serializable]
public class BossS
{
    public int id;
    public int maxLife;
    public int currentLife;
    public int pool;
    public GroupBossS[] participants;
}
