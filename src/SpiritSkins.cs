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
}
