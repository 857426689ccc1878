using System;
using System.Collections.Generic;

/// <summary>
/// The spirits of the game.
/// </summary>
[Serializable]
public class Spirits : MultiItemSO
{
    public List<Spirit> list = new List<Spirit>();

    public override void Add(BaseC item)
    {
        list.Add((Spirit)item);
    }

    public override void Remove(BaseC item)
    {
        list.Remove((Spirit)item);
    }

    public Spirit GetFromId(int id)
    {
        return GetFromId(list, id);
    }

    /// <summary>
    /// One of the playable spirits, at random.
    /// </summary>
    public Spirit GetRandomSpirit()
    {
        return list.FindAll(s => s.isPlayable).GetRandomItem();
    }
}
