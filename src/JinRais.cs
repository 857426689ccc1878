/*
 * Keeps the JinRai catalogue and answers questions about it: lookup by id, the category of a
 * JinRai through its type in jinRaiTypes, and a random JinRai the player could still obtain. The
 * list round-trips through ObjectSerializer, and RestoreSet adopts another instance's list
 * reference.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class JinRais : MultiItemSO
{
    public JinRaiTypes jinRaiTypes;
    public List<JinRai> list = new List<JinRai>();

	protected override void RestoreSet(object so)
	{
		JinRais jinrais = (JinRais)so;

		list = jinrais.list;
    }

	public override void Add(BaseC item)
	{
		list.Add((JinRai) item);
    }

	public override void Remove(BaseC item)
	{
		list.Remove((JinRai) item);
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

	public JinRai GetFromId(int id)
	{
		return	list.Find(j => j.id == id);
	}

    /// <summary>
    /// An unknown JinRai id gives JinRaiCategory.None; jinRaiTypes must be assigned, and a typeId
    /// missing from it makes GetFromId return null so reading category throws.
    /// </summary>
    public JinRaiCategory GetCategory(int id)
    {
        JinRai j = GetFromId(id);

        return j != null
            ? jinRaiTypes.GetFromId(j.typeId).category
            : JinRaiCategory.None;
    }

    public override byte[] SerializeSet()
    {
        return ObjectSerializer.ObjectToByteArray(list);
    }

	public override void DeserializeSet(byte[] data)
	{
		list = (List<JinRai>) ObjectSerializer.ByteArrayToObject (data);
    }

    public JinRai GetRandomAvailableJinRai()
    {
        var spiritIds = new int[GameManager.instance.userSpirits.list.Count];
        for (int i = 0; i < spiritIds.Length; i++)
        {
            spiritIds[i] = GameManager.instance.userSpirits.list[i].spiritId;
        }

        var jinraiIds = new int[GameManager.instance.JinraisCodex.list.Count];
        for (int i = 0; i < jinraiIds.Length; i++)
        {
            jinraiIds[i] = GameManager.instance.JinraisCodex.list[i].jinRaiId;
        }
        
        // A candidate must be available, not yet in JinraisCodex, and either tied to a spirit the
        // user owns or have spiritId -1, which passes the spirit check for every player.
        return list.FindAll(jr => jr.available && (spiritIds.Contains(jr.spiritId) || jr.spiritId == -1) && !jinraiIds.Contains(jr.id)).GetRandomItem();
    }
}
