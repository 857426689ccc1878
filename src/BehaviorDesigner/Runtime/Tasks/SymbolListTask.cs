/*
 * Behavior tree actions that change or read a shared symbol list: append one symbol, empty the
 * list, copy another list into it, read its length, or read one entry. Each acts once in OnStart
 * and succeeds on its first update, even when it changed nothing.
 */
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskCategory("UJKP/Symbol/List")]
    public class AddSymbolToList : Action
    {
        [SharedRequired]
        [Tooltip("Symbol list")]
        public SharedIASymbolList symbolList;
        [Tooltip("Symbol to add")]
        public SharedIASymbol symbol;

        public override void OnStart()
        {
            if(symbolList.Value == null)
            {
                symbolList.SetValue(new IASymbolList());
            }
            // A null list object is first replaced by a new one. symbol must hold a value, since
            // its symbol is read directly; duplicates are kept in call order.
            symbolList.Value.symbolList.Add(symbol.Value.symbol);
        }

        public override TaskStatus OnUpdate()
        {
            return TaskStatus.Success;
        }
    }

    [TaskCategory("UJKP/Symbol/List")]
    public class ClearSymbolList : Action
    {
        public SharedIASymbolList symbolList;

        public override void OnStart()
        {
            if (symbolList.Value == null)
            {
                symbolList.Value = new IASymbolList();
            }
            if (symbolList.Value.symbolList == null)
            {
                symbolList.Value.symbolList = new System.Collections.Generic.List<Symbol.SymbolType>();
            }

            // The existing list is emptied in place, so any other holder of the same list object
            // also sees it empty.
            symbolList.Value.symbolList.Clear();
        }

        public override TaskStatus OnUpdate()
        {
            return TaskStatus.Success;
        }
    }

    [TaskCategory("UJKP/Symbol/List")]
    public class CopySymbolList : Action
    {
        public SharedIASymbolList targetSymbolList;
        public SharedIASymbolList valueSymbolList;

        public override void OnStart()
        {
            if (targetSymbolList.Value == null)
            {
                targetSymbolList.Value = new IASymbolList();
            }

            // A null or empty source leaves the target as it was instead of clearing it.
            if (valueSymbolList.Value != null && valueSymbolList.Value.symbolList != null && valueSymbolList.Value.symbolList.Count > 0)
            {
                // The copy goes into a new list, so later edits to either list do not reach the
                // other.
                targetSymbolList.Value.symbolList = new System.Collections.Generic.List<Symbol.SymbolType>(valueSymbolList.Value.symbolList);
            }
        }

        public override TaskStatus OnUpdate()
        {
            return TaskStatus.Success;
        }
    }

    [TaskCategory("UJKP/Symbol/List")]
    public class GetSymbolListLength : Action
    {
        public SharedIASymbolList symbolList;
        [SharedRequired]
        public SharedInt listLength;

        public override void OnStart()
        {
            // Without a list, listLength keeps its earlier value.
            if (symbolList.Value != null && symbolList.Value.symbolList != null)
            {
                listLength.Value = symbolList.Value.symbolList.Count;
            }
        }

        public override TaskStatus OnUpdate()
        {
            return TaskStatus.Success;
        }
    }

    [TaskCategory("UJKP/Symbol/List")]
    public class GetSymbolAtIndex : Action
    {
        public SharedIASymbolList symbolList;
        public SharedInt index;
        [SharedRequired]
        public SharedIASymbol targetSymbol;

        public override void OnStart()
        {
            // Only an index below Count is read; otherwise targetSymbol keeps its earlier value. A
            // new IASymbol is built on each read.
            if (symbolList.Value != null && symbolList.Value.symbolList != null && symbolList.Value.symbolList.Count > index.Value)
            {
                targetSymbol.Value = new IASymbol(symbolList.Value.symbolList[index.Value]);
            }
        }

        public override TaskStatus OnUpdate()
        {
            return TaskStatus.Success;
        }
    }
}
