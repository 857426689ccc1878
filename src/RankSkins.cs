using System;
using System.Collections.Generic;

/// <summary>
/// The rank icons, by name or by rank range.
/// </summary>
[Serializable]
public class RankSkins : MultiItemSO
{
    public List<RankSkin> list = new List<RankSkin>();

    public override void Add(BaseC item)
    {
        list.Add((RankSkin)item);
    }

    public override void Remove(BaseC item)
    {
        list.Remove((RankSkin)item);
    }

    public RankSkin GetRankSkin(string name)
    {
        return list.Find(r => r.name == name);
    }

    /// <summary>
    /// The skin whose rank range (inclusive) holds this rank.
    /// </summary>
    public RankSkin GetRankSkin(int rank)
    {
        return list.Find(r => r.minSkinRange <= rank && rank <= r.maxSkinRange);
    }
}
