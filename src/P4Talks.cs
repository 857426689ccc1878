/*
 * Talk entries found by id or by exact sentence, first match or null; a negative id returns null
 * at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class P4Talks : MultiItemSO
{
    public List<P4Talk> list = new List<P4Talk>();

    public P4Talk GetFromID(int ID)
    {
        if(ID < 0)
        {
            return null;
        }
        return list.Find((match) => match.id == ID);
    }

    public P4Talk GetFromSentence(string sentence)
    {
        return list.Find((match) => match.sentence == sentence);
    }

    public override void Add(BaseC item)
    {
        // Because of as, a non-P4Talk item adds a null entry instead of throwing.
        list.Add(item as P4Talk);
    }

    public override void Remove(BaseC item)
    {
        list.Remove(item as P4Talk);
    }
}
