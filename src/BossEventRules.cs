/*
 * Holds the BossEventRule entries as a MultiItemSO list. Add and Remove cast each BaseC to
 * BossEventRule, the whole list round-trips through ObjectSerializer as bytes, and id lookup goes
 * through the base GetFromId helper.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossEventRules : MultiItemSO
{
    public List<BossEventRule> list = new List<BossEventRule>();

    protected override void RestoreSet(object so)
    {
        base.RestoreSet(so);
    }

    public override void Add(BaseC item)
    {
        list.Add((BossEventRule)item);
    }

    public override void Remove(BaseC item)
    {
        list.Remove((BossEventRule)item);
    }

    public override byte[] SerializeSet()
    {
        return ObjectSerializer.ObjectToByteArray(list);
    }

    public override void DeserializeSet(byte[] data)
    {
        list = (List<BossEventRule>)ObjectSerializer.ByteArrayToObject(data);
    }

    public BossEventRule GetFromId(int id)
    {
        return GetFromId<BossEventRule>(this.list, id);
    }
}
