/*
 * Holds the bot profiles in a list that Add and Remove fill with casts; GetFromId looks one up by
 * id through MultiItemSO's generic lookup.
 */
using System.Collections.Generic;

/// <summary>
/// The bot profiles, by id.
/// </summary>
public class BTProfils : MultiItemSO
{
    public List<BTProfil> list = new List<BTProfil>();

    public override void Add(BaseC item)
    {
        list.Add((BTProfil)item);
    }

    public override void Remove(BaseC item)
    {
        list.Remove((BTProfil)item);
    }

    public BTProfil GetFromId(int id)
    {
        return GetFromId<BTProfil>(list, id);
    }
}
