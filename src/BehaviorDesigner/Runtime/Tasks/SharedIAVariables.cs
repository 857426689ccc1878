using System;

namespace BehaviorDesigner.Runtime.Tasks
{
    /// <summary>
    /// A symbol shared between the tasks of a bot's tree.
    /// </summary>
    [Serializable]
    public class SharedIASymbol : SharedVariable<IASymbol>
    {
        public static implicit operator SharedIASymbol(IASymbol value) { return new SharedIASymbol { mValue = value }; }
    }

    /// <summary>
    /// A fight (symbols, reaction, stats) held in a bot's tree variables.
    /// </summary>
    [Serializable]
    public class IAFight
    {
        public SymFightStatsNetwork fight;

        public IAFight(SymFightStatsNetwork fight)
        {
            this.fight = fight;
        }
    }

    [Serializable]
    public class SharedIAFight : SharedVariable<IAFight>
    {
        public static implicit operator SharedIAFight(IAFight value) { return new SharedIAFight { mValue = value }; }
    }

    /// <summary>
    /// A draw gesture's result held in a bot's tree variables.
    /// </summary>
    [Serializable]
    public class IAGestureResult
    {
        public DrawGameplayManager.GestureResult gestureResult;

        public IAGestureResult(DrawGameplayManager.GestureResult gestureResult)
        {
            this.gestureResult = gestureResult;
        }
    }

    [Serializable]
    public class SharedIAGestureResult : SharedVariable<IAGestureResult>
    {
        public static implicit operator SharedIAGestureResult(IAGestureResult value) { return new SharedIAGestureResult { mValue = value }; }
    }
}
