// Stand-in for the Unity engine (UnityEngine): the frame loop (EngineLoop) and Time, with a fixed 1/30 s step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        internal const float Frame = 1f / 30f;
        internal static double _time, _unscaled;
        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// deltaTime is always the fixed 1/30 s step times timeScale, never a measured frame time
        /// as in Unity; at timeScale 0.5 each Step adds 1/60 s to Time.time.
        /// </summary>
        public static float deltaTime { get { return Frame * timeScale; } }
        public static float unscaledDeltaTime { get { return Frame; } }
        public static float fixedDeltaTime { get; set; } = Frame;
        public static float time { get { return (float)_time; } }
        public static float unscaledTime { get { return (float)_unscaled; } }
        /// <summary>
        /// realtimeSinceStartup reads the same stepped unscaled clock as unscaledTime rather than
        /// wall-clock time, so unlike Unity it only moves when Step runs, by 1/30 s each time.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)_unscaled; } }
        public static int frameCount { get; internal set; }
    }

    /// <summary>
    /// The frame loop that the host and the tests drive: Step() is one frame, RunUntil steps until a
    /// condition holds, Reset() drops every object between tests.
    /// </summary>
    public static class EngineLoop
    {
        private enum Phase { Fixed, Update, EndOfFrame }

        private class DelayedCall
        {
            public Object owner;
            public double time;
            public Action call;
        }

        private class InvokeCall
        {
            public MonoBehaviour owner;
            public string method;
            public double time;
            public float repeat;
        }

        internal static List<GameObject> _objects = new List<GameObject>();
        internal static List<AsyncOperation> _operations = new List<AsyncOperation>();
        private static List<Coroutine> _coroutines = new List<Coroutine>();
        private static List<InvokeCall> _invokes = new List<InvokeCall>();
        private static List<DelayedCall> _delayed = new List<DelayedCall>();
        private static List<KeyValuePair<Object, double>> _destroyQueue = new List<KeyValuePair<Object, double>>();
        private static readonly Dictionary<(Type, string, bool), MethodInfo> _methods = new Dictionary<(Type, string, bool), MethodInfo>();

        /// <summary>Set by Application.Quit(); the host stops looping.</summary>
        public static bool quitRequested;

        /// <summary>One frame: time moves by Time.deltaTime, operations (scene loads, web requests) complete,
        /// then Start, FixedUpdate, Update, Invoke, coroutines, LateUpdate, end of frame, Destroy.</summary>
        public static void Step()
        {
            Time.frameCount++;
            Time._time += Time.deltaTime;
            Time._unscaled += Time.unscaledDeltaTime;
            Input.NextFrame();

            foreach (AsyncOperation op in _operations.ToArray())
            {
                if (op.Poll())
                {
                    _operations.Remove(op);
                    op.Complete();
                }
            }
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (!mb._started && mb._awoken && mb.isActiveAndEnabled && !mb._destroyed)
                {
                    mb._started = true;
                    Call(mb, "Start");
                }
            }
            // FixedUpdate goes out exactly once per Step whatever fixedDeltaTime holds; Unity runs
            // it zero or more times per frame to keep pace with fixedDeltaTime.
            Send("FixedUpdate");
            Resume(Phase.Fixed);
            Send("Update");
            RunInvokes();
            Resume(Phase.Update);
            Send("LateUpdate");
            Resume(Phase.EndOfFrame);
            var due = _destroyQueue.FindAll(pair => pair.Value <= Time._time + 1e-4);
            _destroyQueue.RemoveAll(pair => pair.Value <= Time._time + 1e-4);
            foreach (var pair in due)
            {
                if (!Object.IsNull(pair.Key)) pair.Key.DestroyNow();
            }
        }

        /// <summary>Steps until cond() holds (checked before each frame); false if maxFrames pass first.</summary>
        public static bool RunUntil(Func<bool> cond, int maxFrames = 3000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (cond()) return true;
                Step();
            }
            return cond();
        }

        /// <summary>Destroys every object (without messages), drops coroutines, invokes and pending operations,
        /// clears PlayerPrefs in memory (they reload from the file), the Resources cache, resets Time, the scene and Random.</summary>
        public static void Reset()
        {
            foreach (GameObject go in _objects.ToArray())
            {
                foreach (Component c in go._components) c._destroyed = true;
                go._destroyed = true;
            }
            _objects.Clear();
            _operations.Clear();
            _coroutines.Clear();
            _invokes.Clear();
            _delayed.Clear();
            _destroyQueue.Clear();
            Time._time = Time._unscaled = 0;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            PlayerPrefs.Forget();
            Resources.Forget();
            SceneManager.Forget();
            // Random gets the same fixed seed on every Reset, so each run repeats one sequence,
            // whereas Unity seeds it differently on each launch.
            Random.InitState(0);
            Application.openedURLs.Clear();
            quitRequested = false;
        }

        private static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in _objects.ToArray())
            {
                foreach (Component c in go._components)
                {
                    if (c is MonoBehaviour mb) list.Add(mb);
                }
            }
            return list;
        }

        private static void Send(string message)
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb._started && !mb._destroyed && mb.isActiveAndEnabled) Call(mb, message);
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, bool withArgument)
        {
            var key = (type, name, withArgument);
            if (_methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    int n = m.GetParameters().Length;
                    if (m.Name == name && !m.ContainsGenericParameters && (n == 0 || (withArgument && n == 1)))
                    {
                        if (found == null || n == 1) found = m;
                    }
                }
            }
            _methods[key] = found;
            return found;
        }

        /// <summary>Calls a message method by name like the engine does (private too); false if there is none.
        /// A method returning IEnumerator starts as a coroutine; an exception is logged.</summary>
        internal static bool Call(object target, string method, object argument = null)
        {
            MethodInfo m = FindMethod(target.GetType(), method, argument != null);
            if (m == null) return false;
            try
            {
                object result = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { argument });
                if (result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine, method);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            _destroyQueue.Add(new KeyValuePair<Object, double>(obj, Time._time + delay));
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: routine is null");
                return null;
            }
            if (owner._destroyed || !owner.gameObject._inScene || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { _owner = owner, _routine = routine, _methodName = methodName };
            co._stack.Push(routine);
            _coroutines.Add(co);
            Advance(co);
            return co;
        }

        private static void Advance(Coroutine co)
        {
            while (!co._done)
            {
                if (co._stack.Count == 0)
                {
                    co._done = true;
                    break;
                }
                IEnumerator top = co._stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co._done = true;
                    break;
                }
                if (co._done) break;
                if (!moved)
                {
                    co._stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co._stack.Push(nested);
                    continue;
                }
                co._wait = y;
                co._frame = Time.frameCount;
                if (y is WaitForSeconds w) co._resumeAt = Time._time + w._seconds;
                return;
            }
            _coroutines.Remove(co);
            // Whoever yielded this coroutine goes on at once.
            foreach (Coroutine waiting in _coroutines.ToArray())
            {
                if (waiting._wait == co && !waiting._done) Advance(waiting);
            }
        }

        private static bool Ready(Coroutine co, Phase phase)
        {
            object w = co._wait;
            if (phase == Phase.Fixed) return w is WaitForFixedUpdate && co._frame < Time.frameCount;
            if (phase == Phase.EndOfFrame) return w is WaitForEndOfFrame;
            if (w is WaitForFixedUpdate || w is WaitForEndOfFrame || co._frame >= Time.frameCount) return false;
            if (w is WaitForSeconds) return Time._time + 1e-4 >= co._resumeAt;
            if (w is Coroutine c) return c._done;
            if (w is AsyncOperation op) return op.isDone;
            return true;
        }

        private static void Resume(Phase phase)
        {
            foreach (Coroutine co in _coroutines.ToArray())
            {
                if (co._done) continue;
                if (co._owner._destroyed || !co._owner.gameObject.activeInHierarchy)
                {
                    co._done = true;
                    _coroutines.Remove(co);
                }
                else if (Ready(co, phase))
                {
                    Advance(co);
                }
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine co in _coroutines.ToArray())
            {
                if (co._owner == (object)owner && (which == null || which(co)))
                {
                    co._done = true;
                    _coroutines.Remove(co);
                }
            }
        }

        // A destroyed behaviour: its coroutines and invokes end.
        internal static void Forget(MonoBehaviour mb)
        {
            StopCoroutines(mb, null);
            CancelInvoke(mb, null);
        }

        /// <summary>Calls call after seconds of game time, on the frame loop, unless owner is destroyed by then.</summary>
        internal static void After(Object owner, float seconds, Action call)
        {
            _delayed.Add(new DelayedCall { owner = owner, time = Time._time + seconds, call = call });
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            _invokes.Add(new InvokeCall { owner = owner, method = method, time = Time._time + time, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            _invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return _invokes.Any(i => i.owner == (object)owner && (method == null || i.method == method));
        }

        private static void RunInvokes()
        {
            foreach (DelayedCall due in _delayed.FindAll(d => Time._time + 1e-4 >= d.time))
            {
                _delayed.Remove(due);
                if (Object.IsNull(due.owner)) continue;
                // A clip stops with its object: an Animator made inactive reaches no clip's end.
                if (due.owner is Animator clip && !clip.gameObject.activeInHierarchy) continue;
                try
                {
                    due.call();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            foreach (InvokeCall call in _invokes.ToArray())
            {
                if (call.owner._destroyed)
                {
                    _invokes.Remove(call);
                    continue;
                }
                if (Time._time + 1e-4 < call.time || !_invokes.Contains(call)) continue;
                if (call.repeat > 0) call.time += call.repeat;
                else _invokes.Remove(call);
                if (!Call(call.owner, call.method)) Debug.LogError("Trying to Invoke method: " + call.owner.GetType().Name + "." + call.method + " couldn't be called.");
            }
        }
    }
}
