using System;
using System.Collections.Generic;

/// <summary>
/// The stats of each spirit, the boss event's spirit (isEvent), and the ranges the stat radar
/// draws them within.
/// </summary>
[Serializable]
public class SpiritStats : MultiItemSO
{
    public List<SpiritStat> list = new List<SpiritStat>();

    public int minAtk;
    public int maxAtk;
    public int minPv;
    public int maxPv;
    public int minMag;
    public int maxMag;
    public int minDki;
    public int maxDki;
    public int minDef;
    public int maxDef;

    public override void Add(BaseC item)
    {
        list.Add((SpiritStat)item);
    }

    public override void Remove(BaseC item)
    {
        list.Remove((SpiritStat)item);
    }

    public SpiritStat GetFromSpiritId(int spiritId)
    {
        return list.Find(s => s.spiritId == spiritId && !s.isEvent);
    }

    public SpiritStat GetEventSpirit()
    {
        return list.Find(s => s.isEvent);
    }

    /// <summary>
    /// The boss event's spirit has the boss's life.
    /// </summary>
    public void SetBossEventStat(int maxLife)
    {
        SpiritStat stat = GetEventSpirit();
        if (stat != null)
        {
            stat.maxHealth = maxLife;
        }
    }
}
