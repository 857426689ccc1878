// Stand-in for the Unity engine (UnityEngine.Events): UnityEvent and UnityAction, plain listener lists.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    /// <summary>A listener set in a view: a method of a view's component, with its fixed argument.</summary>
    [Serializable]
    internal class PersistentCall
    {
        public Object target;
        public string method;
        public object argument;

        public void Invoke()
        {
            var m = target.GetType().GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            // A persistent call always gets its stored argument, converted to the parameter type;
            // Unity can also bind a persistent listener to the event's own invoke arguments, which
            // this stub never does.
            m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { Convert.ChangeType(argument, m.GetParameters()[0].ParameterType) });
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<Delegate> _listeners = new List<Delegate>();
        internal List<PersistentCall> _calls = new List<PersistentCall>();
        public void RemoveAllListeners() { _listeners.Clear(); }
        public int GetPersistentEventCount() { return _calls.Count; }
        internal Delegate[] Listeners() { foreach (PersistentCall c in _calls.ToArray()) c.Invoke(); return _listeners.ToArray(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { _listeners.Add(call); }
        public void RemoveListener(UnityAction call) { _listeners.Remove(call); }
        public void Invoke() { foreach (UnityAction a in Listeners()) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { _listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { _listeners.Remove(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Listeners()) a(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { _listeners.Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { _listeners.Remove(call); }
        public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> a in Listeners()) a(arg0, arg1); }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) { _listeners.Add(call); }
        public void RemoveListener(UnityAction<T0, T1, T2> call) { _listeners.Remove(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { foreach (UnityAction<T0, T1, T2> a in Listeners()) a(arg0, arg1, arg2); }
    }
}
