/*
 * Produces random int ids that are not already in its list and records each id it returns. It
 * makes up to 999 draws from Random.Range over int.MinValue + 1 up to, but not including,
 * int.MaxValue - 1, scanning the list for each one. It returns -1 if every draw repeats a stored
 * id, and -1 is also a value a draw can yield.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class WorldsIdGenerator : MultiItemSO
{
    public List<int> list = new List<int>();

    public int GetUniqueId()
    {
        int safeCounter = 1000;

        while ((safeCounter-=1) > 0)
        {
            int currentId = UnityEngine.Random.Range(int.MinValue + 1, int.MaxValue - 1);
            int i = 0;
            for (i = 0; i < list.Count; i++)
            {
                if (list[i] == currentId)
                {
                    break;
                }
            }

            // i reaching list.Count means the scan finished without finding a duplicate.
            if(i >= list.Count)
            {
                list.Add(currentId);
                return currentId;
            }
        }

        return -1;
    }

    public override void Add(BaseC item)
    {
    }

    public override void Remove(BaseC item)
    {
    }
}
