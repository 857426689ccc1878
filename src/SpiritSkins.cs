using System;
using System.Collections.Generic;

/// <summary>
/// The skins of the spirits.
/// </summary>
[Serializable]
public class SpiritSkins : MultiItemSO
{
    public List<SpiritSkin> list = new List<SpiritSkin>();

    public override void Add(BaseC item)
    {
        list.Add((SpiritSkin)item);
    }

    public override void Remove(BaseC item)
    {
        list.Remove((SpiritSkin)item);
    }

    public SpiritSkin GetFromId(int id)
    {
        return GetFromId(list, id);
    }

    /// <summary>
    /// The skins of a spirit, in the set's order; with all false, only those a draw can give
    /// (canRandom).
    /// </summary>
    public List<SpiritSkin> GetSpiritSkins(int spiritId, bool all)
    {
        return list.FindAll(s => s.spiritId == spiritId && (all || s.canRandom));
    }
}
