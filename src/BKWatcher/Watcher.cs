/*
 * Base for condition watchers. StartWatching hooks CheckAchievementConditions to a change source
 * that the subclass defines, then checks once. Whenever the subclass condition holds, the
 * completion event fires. EndWatching unhooks the same method. The static GetWatcher builds a
 * concrete watcher by type name through reflection and passes it the attribute array and callback.
 */
using System;

namespace BKWatcher
{
    public abstract class Watcher
    {
        public enum Tag { Level, Games, Rank, Spirits, Forge, Weapons, Shields }
        public enum WatchLocation { MainMenu, SystemFight, Phase4, None }

        protected abstract void SubscribeWatchingValue(Action checkAchievement);
        protected abstract bool CheckConditions();
        protected abstract void UnsubscribeWatchingValue(Action checkAchievement);

        public abstract string GetDescription();

        public Watcher(Action onConditionComplete)
        {
            SubscribeConditionComplete(onConditionComplete);
        }

        public void SubscribeConditionComplete(Action onConditionComplete)
        {
            if(onConditionComplete != null)
            {
                ConditionsComplete += onConditionComplete;
            }
        }

        public virtual void StartWatching()
        {
            SubscribeWatchingValue(CheckAchievementConditions);
            // The immediate check lets a condition that is already met fire without waiting for
            // the first change.
            CheckAchievementConditions();
        }

        protected virtual void CheckAchievementConditions()
        {
            // Every check where the condition is true raises the event again, so subscribers can
            // be called more than once until watching ends.
            if (CheckConditions() && ConditionsComplete != null)
            {
                ConditionsComplete();
            }
        }

        public virtual void EndWatching()
        {
            UnsubscribeWatchingValue(CheckAchievementConditions);
        }

        public static Watcher GetWatcher(Action onConditionComplete, string watcherStringType, string[] attributes)
        {
            Watcher watcher = null;

            if(onConditionComplete != null)
            {
                try
                {
                    // The name must resolve through Type.GetType, and the type needs a public
                    // constructor taking (string[], Action), as ValueWatcher has. An unknown name
                    // yields null, which makes CreateInstance throw. That exception, like any
                    // other, is logged and null is returned. A null callback also returns null
                    // without trying.
                    Type type = Type.GetType(watcherStringType);
                    watcher = (Watcher)Activator.CreateInstance(type, attributes, onConditionComplete);
                }
                catch (Exception e)
                {
                    watcher = null;
                    UnityEngine.Debug.LogError("Can't get watcher : " + e.Message + "\n" + e.StackTrace);
                }
            }

            return watcher;
        }

        private event Action ConditionsComplete;
    }
}
