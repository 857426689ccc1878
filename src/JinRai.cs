using System;
using UnityEngine;

/// <summary>
/// A JinRai (a special move): its type (JinRaiTypes), doki cost, and the spirit it belongs to
/// (-1: any spirit).
/// </summary>
[Serializable]
public class JinRai : BaseC
{
    public int typeId;
    public int dokiCost;
    public int spiritId = -1;
    public bool available;

    /// <summary>
    /// By jinrai level (UserJinRai.level, from 1): the power of a won jinrai, life points that it
    /// heals (above 0) or deals (below 0), and the modifiers that it applies to its launcher and to
    /// the adversary.
    /// </summary>
    public float[] power = new float[0];
    public StatModifier[] statModifier = new StatModifier[0];
    public StatModifier[] opponentStatModifier = new StatModifier[0];

    /// <summary>
    /// The handicap that a won jinrai raises on the adversary, by its name: "SwitchSymbol" is the
    /// pair SwitchSymbolNormal / SwitchSymbolHandicap; empty raises none. Its parameters go to the
    /// handicap's Init; it lasts handicapDuration slots.
    /// </summary>
    public string handicap;
    public string[] handicapParameters = new string[0];
    public int handicapDuration;

    public Sprite icon
    {
        get { return GetObject<Sprite>("icon"); }
    }
}
