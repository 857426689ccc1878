/*
 * Stat caps for a spirit, with getters that return the max fields unchanged and a + operator that
 * merges two stat sets.
 */
using UnityEngine;
using System;

[Serializable]
public class SpiritStat : BaseC
{
    public int spiritId;
    public int maxLevel;
    public int maxHealth;
    public int maxAttack;
    public int maxDefense;
    public int maxDokiGen;
    public int maxDokiLevel;
    public bool isEvent;

    public int GetHealth()
    {
        return maxHealth;
    }

    public int GetAttack()
    {
        return maxAttack;
    }

    public int GetDefense()
    {
        return maxDefense;
    }

    public int GetDokiGen()
    {
        return maxDokiGen;
    }

    public int GetDokiLevel()
    {
        return maxDokiLevel;
    }

    /// <summary>
    /// Two non-null sets give a new object with the higher maxLevel and every other cap summed,
    /// while spiritId and isEvent stay at their defaults: maxLevel 10 and 20 with maxAttack 5 and 7
    /// give 20 and 12. With one operand null, the other operand itself is returned rather than a
    /// copy; with both null, the result is null.
    /// </summary>
    public static SpiritStat operator +( SpiritStat x, SpiritStat y )
    {
        SpiritStat stats = null;
        if ( x != null && y != null )
        {
            stats = new SpiritStat();
            stats.maxLevel = Mathf.Max( x.maxLevel, y.maxLevel );
            stats.maxHealth = x.maxHealth + y.maxHealth;
            stats.maxAttack = x.maxAttack + y.maxAttack;
            stats.maxDefense = x.maxDefense + y.maxDefense;
            stats.maxDokiGen = x.maxDokiGen + y.maxDokiGen;
            stats.maxDokiLevel = x.maxDokiLevel + y.maxDokiLevel;
        }
        else if ( x != null )
        {
            stats = x;
        }
        else if ( y != null )
        {
            stats = y;
        }

        return stats;
    }
}
