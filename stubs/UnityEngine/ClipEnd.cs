// Stand-in for the Unity engine (UnityEngine): in a view, names what the clip that a trigger starts on the object's Animator calls at its end (an animation event), and after how long.
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// A view's part of Animator.OnClipEnd: { "type": "UnityEngine.ClipEnd", "fields": { "trigger": "Hide",
    /// "seconds": 0.25, "onEnd": [ { "target": "@.#PopUp", "method": "CanDestroy" } ] } }.
    /// </summary>
    public class ClipEnd : MonoBehaviour
    {
        public string trigger;
        public float seconds;
        public UnityEvent onEnd = new UnityEvent();

        void Awake()
        {
            GetComponent<Animator>().OnClipEnd(trigger, seconds, onEnd.Invoke);
        }
    }
}
