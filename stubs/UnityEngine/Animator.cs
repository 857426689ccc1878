// Stand-in for the Unity engine (UnityEngine): Animator keeps its parameters, the triggers set and the time Play starts a state at; no clip runs,
// but a clip's end that the scene's builder names is called on the frame loop.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string _state;
        internal float _time;
        /// <summary>True for the state last given to Animator.Play.</summary>
        public bool IsName(string name) { return _state != null && (_state == name || _state.EndsWith("." + name)); }
        /// <summary>The time given to Animator.Play, else 1: no clip runs, it has ended.</summary>
        public float normalizedTime { get { return _time; } }
        public float length { get { return 0f; } }
    }

    public class RuntimeAnimatorController : Object { }

    public class Animator : Behaviour
    {
        private Dictionary<string, object> _parameters = new Dictionary<string, object>();
        private string _state;
        private float _time = 1f;
        private Dictionary<string, List<KeyValuePair<float, Action>>> _clipEnds = new Dictionary<string, List<KeyValuePair<float, Action>>>();

        /// <summary>Every trigger set, in order (tests read it).</summary>
        public List<string> triggersSet = new List<string>();
        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        internal override void OnCloned()
        {
            _parameters = new Dictionary<string, object>();
            triggersSet = new List<string>();
            _clipEnds = new Dictionary<string, List<KeyValuePair<float, Action>>>();
        }

        /// <summary>
        /// The scene's builder tells what the clip that a trigger (or a state given to Play) starts
        /// calls at its end (an animation event, a StateMachineBehaviour), and after how long; each
        /// time that trigger is set, the call runs on the frame loop while this Animator lives.
        /// </summary>
        public void OnClipEnd(string triggerOrState, float seconds, Action call)
        {
            if (!_clipEnds.ContainsKey(triggerOrState)) _clipEnds[triggerOrState] = new List<KeyValuePair<float, Action>>();
            _clipEnds[triggerOrState].Add(new KeyValuePair<float, Action>(seconds, call));
        }

        /// <summary>
        /// The state an Animator plays each time its object becomes active: OnClipEnd(EntryState, ...)
        /// names what that clip calls at its end.
        /// </summary>
        public const string EntryState = "Entry";

        internal void Activated() { PlayClip(EntryState); }

        private void PlayClip(string name)
        {
            List<KeyValuePair<float, Action>> ends;
            if (!_clipEnds.TryGetValue(name, out ends)) return;
            foreach (var end in ends)
            {
                EngineLoop.After(this, end.Key, end.Value);
            }
        }

        private T Get<T>(string name) { return _parameters.TryGetValue(name, out object v) && v is T t ? t : default(T); }

        public void SetTrigger(string name)
        {
            _parameters[name] = true;
            triggersSet.Add(name);
            PlayClip(name);
        }

        public void ResetTrigger(string name) { _parameters[name] = false; }
        public void SetBool(string name, bool value) { _parameters[name] = value; }
        public bool GetBool(string name) { return Get<bool>(name); }
        public void SetInteger(string name, int value) { _parameters[name] = value; }
        public int GetInteger(string name) { return Get<int>(name); }
        public void SetFloat(string name, float value) { _parameters[name] = value; }
        public float GetFloat(string name) { return Get<float>(name); }
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { _state = stateName; _time = float.IsNegativeInfinity(normalizedTime) ? 1f : normalizedTime; PlayClip(stateName); }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { _state = _state, _time = _time }; }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}
