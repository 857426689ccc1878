/*
 * Keeps the ChestPack catalogue as a MultiItemSO list; RestoreSet adopts another instance's list
 * reference, so both then share one list, and GetFromId returns the first pack with that id or
 * null.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChestPacks : MultiItemSO
{
	public List<ChestPack> list = new List<ChestPack>();

	protected override void RestoreSet(object so)
	{
		ChestPacks chestPacks = (ChestPacks)so;

		list = chestPacks.list;
	}

	public override void Add(BaseC item)
	{
		list.Add((ChestPack) item);
	}

    public ChestPack GetFromId(int id)
    {
        return list.Find(sI => sI.id == id);
    }

	public override void Remove(BaseC item)
	{
		list.Remove((ChestPack) item);
	}

	int[] GetIds()
	{
		int[] ids = new int[list.Count];
		for (int i = 0; i < list.Count; i ++)
		{
			ids[i] = list[i].id;
		}
		return ids;
	}

	public override void DeserializeSet(byte[] data)
	{
		list = (List<ChestPack>) ObjectSerializer.ByteArrayToObject (data);
	}
}
