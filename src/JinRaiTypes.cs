/*
 * Holds the JinRaiType catalogue as a MultiItemSO list: lookups by id return the first match or
 * null, the list round-trips through ObjectSerializer, and RestoreSet adopts another instance's
 * list reference.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class JinRaiTypes : MultiItemSO
{
	public List<JinRaiType> list = new List<JinRaiType>();

	protected override void RestoreSet(object so)
	{
		JinRaiTypes jinraiTypes = (JinRaiTypes)so;

		list = jinraiTypes.list;
    }

	public override void Add(BaseC item)
	{
		list.Add((JinRaiType) item);
	}

	public override void Remove(BaseC item)
	{
		list.Remove((JinRaiType) item);
	}

    int[] GetIds()
    {
        int[] ids = new int[list.Count];
        for (int i = 0; i < list.Count; i++)
        {
            ids[i] = list[i].id;
        }
        return ids;
    }

    public JinRaiType GetFromId(int id)
    {
        return	list.Find(j => j.id == id);
    }

    public override byte[] SerializeSet()
    {
        return ObjectSerializer.ObjectToByteArray(list);
    }

    public override void DeserializeSet(byte[] data)
    {
        list = (List<JinRaiType>) ObjectSerializer.ByteArrayToObject (data);
    }

    public JinRaiType GetRandomType()
    {
        // Random.Range with int bounds excludes the maximum, so any index from 0 to Count - 1 can
        // come up; an empty list gives Range(0, 0) = 0 and the indexer throws.
        return this.list[UnityEngine.Random.Range(0, list.Count)];
    }
}
