using System;
using System.Collections.Generic;

/// <summary>
/// The symbol sequences seen in fights, kept on the device (Save / Restore).
/// </summary>
[Serializable]
public class FightSymbolSequences : MultiItemSO
{
    public List<FightSymbolSequence> list = new List<FightSymbolSequence>();

    public override void Add(BaseC item)
    {
        list.Add((FightSymbolSequence)item);
    }

    public override void Remove(BaseC item)
    {
        list.Remove((FightSymbolSequence)item);
    }

    /// <summary>
    /// The symbol most often seen after this pattern, or None when it was never seen.
    /// </summary>
    public Symbol.SymbolType NextPredictedSymbol(Symbol.SymbolType[] pattern)
    {
        FightSymbolSequence seen = new FightSymbolSequence(pattern, Symbol.SymbolType.None, 0);
        foreach (FightSymbolSequence sequence in list)
        {
            if (sequence.CompareTo(seen) == 0 && sequence.occurence > seen.occurence)
            {
                seen = sequence;
            }
        }
        return seen.nextSymbol;
    }

    /// <summary>
    /// Records that next followed the pattern once more.
    /// </summary>
    public void AddSequence(Symbol.SymbolType[] pattern, Symbol.SymbolType next)
    {
        FightSymbolSequence sequence = new FightSymbolSequence(pattern, next);
        FightSymbolSequence seen = list.Find(s => s.CompareTo(sequence) == 0 && s.nextSymbol == next);
        if (seen != null)
        {
            seen.occurence++;
        }
        else
        {
            list.Add(sequence);
        }
    }

    public override byte[] SerializeSet()
    {
        return ObjectSerializer.ObjectToByteArray(list);
    }

    public override void DeserializeSet(byte[] data)
    {
        list = (List<FightSymbolSequence>)ObjectSerializer.ByteArrayToObject(data);
    }
}
