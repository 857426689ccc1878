/*
 * Holds HandicapSkin entries as a MultiItemSO list, serialized whole through ObjectSerializer and
 * searched by id through the base helper. RestoreSet takes the other instance's list reference, so
 * both objects share the same list afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

public class HandicapSkins : MultiItemSO
{
	public List<HandicapSkin> list = new List<HandicapSkin>();

	protected override void RestoreSet(object so)
	{
		HandicapSkins handicapSkins = (HandicapSkins)so;

		list = handicapSkins.list;
    }

	public override void Add(BaseC item)
	{
		list.Add((HandicapSkin) item);
	}

	public override void Remove(BaseC item)
	{
		list.Remove((HandicapSkin) item);
	}

    public override byte[] SerializeSet()
    {
        return ObjectSerializer.ObjectToByteArray(list);
    }

    public override void DeserializeSet(byte[] data)
    {
        list = (List<HandicapSkin>)ObjectSerializer.ByteArrayToObject(data);
    }

    public HandicapSkin GetFromId(int id)
    {
        return GetFromId<HandicapSkin>(this.list, id);
    }
}
