/*
 * Serializable shared-variable wrappers that let behavior tree tasks share an IADifficulty and a
 * list of symbols. Each wrapper prints "null" when it has no value. Each converts implicitly from
 * its plain type by wrapping the value in a new shared variable.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace BehaviorDesigner.Runtime.Tasks
{
    [System.Serializable]
    public class SharedIADifficulty : SharedVariable<IADifficulty>
    {
        public override string ToString() { return mValue == null ? "null" : mValue.ToString(); }
        public static implicit operator SharedIADifficulty(IADifficulty value) { return new SharedIADifficulty { mValue = value }; }
    }

    [System.Serializable]
    public class IASymbolList
    {
        public List<Symbol.SymbolType> symbolList;

        public IASymbolList()
        {
            // Every IASymbolList built through this constructor starts with an empty, non-null
            // list.
            symbolList = new List<Symbol.SymbolType>();
        }
    }

    [System.Serializable]
    public class SharedIASymbolList : SharedVariable<IASymbolList>
    {
        public override string ToString() { return mValue == null ? "null" : mValue.ToString(); }
        public static implicit operator SharedIASymbolList(IASymbolList value) { return new SharedIASymbolList { mValue = value }; }
    }
}
