/*
 * Base for watchers that fire once a numeric value from a subclass meets a threshold. The
 * constructor reads the threshold and a comparison key from a string array. The base Watcher
 * decides when CheckConditions runs.
 */
using UnityEngine;

namespace BKWatcher
{
    public abstract class ValueWatcher : Watcher
    {
        protected float _triggerValue = 0;
        protected BKComparison.ComparativeKey _triggerComparativeKey;

        /// <summary>
        /// Read again on every check, so it must return the current state rather than a cached one.
        /// </summary>
        protected abstract float WatchingValue { get; }

        public ValueWatcher(string[] attributes, System.Action onConditionComplete) : base(onConditionComplete)
        {
            try
            {
                // attributes[1] must exactly match a ComparativeKey member name, and attributes[0]
                // must parse as an integer. If the key fails, the threshold is never parsed. Any
                // failure is logged and the watcher is still built with the field defaults
                // (threshold 0, default key).
                _triggerComparativeKey = (BKComparison.ComparativeKey)System.Enum.Parse(typeof(BKComparison.ComparativeKey), attributes[1]);
                _triggerValue = int.Parse(attributes[0]);
            }
            catch (System.Exception e)
            {
                Debug.LogError("AchievementValueWatcher:Constructor: " + e.Message + "\n" + e.StackTrace);
            }
        }

        protected override bool CheckConditions()
        {
            return BKComparison.ComparisonTool.CheckFloatComparativeKey(_triggerComparativeKey, WatchingValue, _triggerValue);
        }
    }
}
