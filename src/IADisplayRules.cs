/*
 * Chooses which IADisplayRule to show. GetIAProfil first gives every open rule a chance to close,
 * keeps the rules still open whose CheckDisplay passes, then picks at random among those sharing
 * the highest importanceLvl.
 */
using UnityEngine;
using System.Collections.Generic;

public class IADisplayRules : MultiItemSO
{
    public List<IADisplayRule> list = new List<IADisplayRule>();

    protected override void RestoreSet(object so)
    {
        base.RestoreSet(so);
    }

    public override void Add(BaseC item)
    {
        list.Add((IADisplayRule)item);
    }

    public override void Remove(BaseC item)
    {
        list.Remove((IADisplayRule)item);
    }

    public override byte[] SerializeSet()
    {
        return ObjectSerializer.ObjectToByteArray(list);
    }

    public override void DeserializeSet(byte[] data)
    {
        list = (List<IADisplayRule>)ObjectSerializer.ByteArrayToObject(data);
    }

    public IADisplayRule GetFromId(int id)
    {
        return GetFromId<IADisplayRule>(this.list, id);
    }

    public IADisplayRule GetIAProfil()
    {
        List<IADisplayRule> rules = new List<IADisplayRule>();
        for(int i = 0; i < list.Count; i++)
        {
            if (!list[i].closed)
            {
                // TryClose runs before the display check, so a rule that closes in this pass is
                // not picked.
                list[i].TryClose();
            }

            if(!list[i].closed && list[i].CheckDisplay())
            {
                rules.Add(list[i]);
            }
        }
		
        // Starts below any importance level of 0 or more; with levels 2, 5 and 5 it ends at 5, and
        // the pick is random between the two rules at 5.
        int maxPriority = -1;
		
        for (int i = 0; i < rules.Count; i++)
        {
            if(rules[i].importanceLvl > maxPriority)
            {
                maxPriority = rules[i].importanceLvl;
            }
        }
		
        return rules.FindAll(rule => rule.importanceLvl == maxPriority).GetRandomItem();
    }
}
