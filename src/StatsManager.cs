using System;
using UnityEngine;

/// <summary>
/// The fighters' stats during a fight: each one's spirit stats and the sum of its modifiers
/// (equipment, set bonus), by Player index.
/// </summary>
[Serializable]
public class StatsManager : ScriptableObject
{
    /// <summary>
    /// What a JinRai of the spirit's own affinity costs, as a share of its doki cost.
    /// </summary>
    public float affinityDokiCost = 1f;

    [NonSerialized]
    public StatModifier[] _modifierStats = new StatModifier[0];
    private SpiritStat[] _spiritStats = new SpiritStat[0];
    private UserSpirit[] _userSpirits = new UserSpirit[0];

    public void Init(int fighterCount)
    {
        _modifierStats = new StatModifier[fighterCount];
        _spiritStats = new SpiritStat[fighterCount];
        _userSpirits = new UserSpirit[fighterCount];
        for (int i = 0; i < fighterCount; i++)
        {
            _modifierStats[i] = new StatModifier();
        }
    }

    public void SetSpirit(UserSpirit userSpirit, SpiritStat stat, Player player)
    {
        _userSpirits[(int)player] = userSpirit;
        _spiritStats[(int)player] = stat ?? new SpiritStat();
    }

    public void AddModifier(Player player, StatModifier modifier)
    {
        _modifierStats[(int)player] = _modifierStats[(int)player] + modifier;
    }

    /// <summary>
    /// The opponent's modifiers, as its game sent them.
    /// </summary>
    public void InsertStatP2(StatModifier statMod)
    {
        _modifierStats[(int)Player.Player2] = statMod ?? new StatModifier();
    }

    public int GetHealth(Player player)
    {
        return _spiritStats[(int)player].GetHealth();
    }

    /// <summary>
    /// The spirit's attack with its modifiers, as the arena's stat radar counts it.
    /// </summary>
    public float GetFinalAttack(Player player)
    {
        StatModifier modifier = _modifierStats[(int)player];
        return (_spiritStats[(int)player].GetAttack() + modifier.atkModifier) * ((modifier.percentAtkModifier + 100) / 100f);
    }

    public float GetFinalDefense(Player player)
    {
        StatModifier modifier = _modifierStats[(int)player];
        return (_spiritStats[(int)player].GetDefense() + modifier.defModifier) * ((modifier.percentDefModifier + 100) / 100f);
    }

    public int GetFinalDokiLevel(Player player)
    {
        return _spiritStats[(int)player].GetDokiLevel() + _modifierStats[(int)player].dokiLvlModifier;
    }

    public float GetFinalDokiGen(Player player)
    {
        StatModifier modifier = _modifierStats[(int)player];
        return _spiritStats[(int)player].GetDokiGen() + modifier.dokiGenModifier * ((modifier.percentDokiGenModifier + 100) / 100f);
    }

    /// <summary>
    /// The share of its doki cost that a JinRai of this type costs the player.
    /// </summary>
    public float GetModifiedDokiCost(Player player, int jinraiTypeId)
    {
        UserSpirit userSpirit = _userSpirits[(int)player];
        return userSpirit != null && userSpirit.jinRaiAffinity == jinraiTypeId ? affinityDokiCost : 1f;
    }
}
