/*
 * Keeps JinRaiSkin entries as a MultiItemSO list serialized through ObjectSerializer. GetFromType
 * returns the single skin for a jinraiTypeId, null when there is none, and throws
 * InvalidOperationException if two skins share that type id.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class JinRaiSkins : MultiItemSO
{
    public List<JinRaiSkin> list = new List<JinRaiSkin>();

    protected override void RestoreSet(object so)
    {
        base.RestoreSet(so);
    }

    public override void Add(BaseC item)
    {
        list.Add((JinRaiSkin)item);
    }

    public override void Remove(BaseC item)
    {
        list.Remove((JinRaiSkin)item);
    }

    public JinRaiSkin GetFromType(int typeId)
    {
        return list.SingleOrDefault(j => j.jinraiTypeId == typeId);
    }

    public override byte[] SerializeSet()
    {
        return ObjectSerializer.ObjectToByteArray(list);
    }

    public override void DeserializeSet(byte[] data)
    {
        list = (List<JinRaiSkin>)ObjectSerializer.ByteArrayToObject(data);
    }
}
