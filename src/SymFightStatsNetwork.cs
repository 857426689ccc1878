using System;

/// <summary>
/// What a player sends after each symbol fight: the fight and its stat modifiers.
/// </summary>
[Serializable]
public class SymFightStatsNetwork
{
    public SymbolFightNetwork symbolsFights;
    public StatModifier statMod;
}
