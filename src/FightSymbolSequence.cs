using System;
using UnityEngine;

/// <summary>
/// A run of fight symbols, the symbol that followed it, and how many times that was seen.
/// </summary>
[System.Serializable]
public class FightSymbolSequence : BaseC
{
    public Symbol.SymbolType[] sequence;
    public Symbol.SymbolType nextSymbol;
    public int occurence;

    public FightSymbolSequence(Symbol.SymbolType[] symbols, Symbol.SymbolType next, int times = 1)
    {
        sequence = symbols;
        nextSymbol = next;
        occurence = times;

        // Builds a readable name, for example "[A - B] = C".
        name = "[";
        // add symbols to the name
        for (int i = 0; i < sequence.Length; ++i)
        {
            name += sequence[i].ToString();
            
            if(i < sequence.Length - 1)
            {
                // add a link character to the name
                name += " - ";
            }
        }
        name += "] = " + nextSymbol.ToString();
    }


    /// <summary>
    /// Orders sequences by their symbols in turn. Null and empty sequences are equal to each other
    /// and sort before any non-empty one. Of two sequences that match over the shorter one, the
    /// shorter sorts first.
    /// </summary>
    public int CompareTo(FightSymbolSequence x)
    {
        if (IsSequenceNullOrEmpty() && x.IsSequenceNullOrEmpty())
        {
            return 0;
        }

        if (IsSequenceNullOrEmpty())
        {
            return -1;
        }

        if (x.IsSequenceNullOrEmpty())
        {
            return 1;
        }

        for (int i = 0; i < sequence.Length && i < x.sequence.Length; ++i)
        {
            if (sequence[i] != x.sequence[i])
            {
                if (sequence[i] < x.sequence[i])
                    return -1;
                else
                    return 1;
            }
        }

        return sequence.Length.CompareTo(x.sequence.Length);
    }

    private bool IsSequenceNullOrEmpty()
    {
        return sequence == null || sequence.Length == 0;
    }
}
