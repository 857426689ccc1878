/*
 * Wraps a float setting behind ValueBase so the same code can drive Time.timeScale or an Animator
 * float parameter. ValueChanger sets a new value and remembers the previous one. It can restore
 * that value at once, after a real-time delay, or by lerping back over a duration. Coroutines run
 * on the MonoBehaviour passed in.
 */
using UnityEngine;
using System.Collections;

namespace ValueChangerTool
{
    public abstract class ValueBase
    {
        public abstract float Value { get; set; }
    }

    public class TimeScaleValue : ValueBase
    {
        public override float Value
        {
            get
            {
                return Time.timeScale;
            }

            set
            {
                Time.timeScale = value;
            }
        }
    }

    public class AnimatorSpeedValue : ValueBase
    {
        Animator animator;
        string speedParameterName;

        public AnimatorSpeedValue(Animator animator, string speedParameterName)
        {
            this.animator = animator;
            this.speedParameterName = speedParameterName;
        }

        public override float Value
        {
            get
            {
                return animator.GetFloat(speedParameterName);
            }

            set
            {
                animator.SetFloat(speedParameterName, value);
            }
        }
    }

    public class ValueChanger
    {
        ValueBase valueType;

        private MonoBehaviour _parentScript;
        private float _lastChangedTimeScale;
        private float _lastTimeScale;

        public ValueChanger(MonoBehaviour callingScript, ValueBase value)
        {
            this.valueType = value;
            this._parentScript = callingScript;
            // -1 means "nothing saved" or "no smooth restore running", so a real saved value of -1
            // reads as nothing saved.
            _lastTimeScale = -1;
            _lastChangedTimeScale = -1;
        }

        public bool TimeScaleEnable
        {
            get
            {
                return !(_lastTimeScale == -1);
            }
        }

        public void ChangeTimeScale(float timeScale, float duration = 0)
        {
            // With a duration, the change runs in a coroutine that restores the old value after
            // that many real seconds. With zero, the value changes now and stays until a restore.
            if (duration != 0)
            {
                _parentScript.StartCoroutine(ChangeTimeScaleForTime(timeScale, duration));
            }
            else
            {
                // Only one previous value is kept. Going 1 to 0.5 to 0 and then restoring gives
                // 0.5, not 1.
                _lastTimeScale = valueType.Value;
                valueType.Value = timeScale;
            }
        }

        public void RestoreTimeScale()
        {
            if (_lastTimeScale != -1f)
            {
                valueType.Value = _lastTimeScale;
                // Cleared after restoring, so a second restore does nothing.
                _lastTimeScale = -1;
            }
        }

        public void RestoreSmoothTimeScale(float duration)
        {
            // Only one smooth restore runs at a time, and only when a change saved a value; other
            // calls are ignored.
            if (_lastChangedTimeScale == -1 && TimeScaleEnable)
            {
                _parentScript.StartCoroutine(RestoreTimeScaleOverTime(duration));
            }
        }

        IEnumerator RestoreTimeScaleOverTime(float duration)
        {
            // The current value is saved as the lerp start, and saving it also marks a smooth
            // restore as running.
            _lastChangedTimeScale = valueType.Value;
            // realtimeSinceStartup ignores Time.timeScale, so timing still advances when the
            // driven value is the time scale, even at zero.
            float startTime = Time.realtimeSinceStartup;
            float pauseEndTime = startTime + duration;
            float percent = 0;

            while (Time.realtimeSinceStartup < pauseEndTime)
            {
                // With duration 2, restoring from 0 to 1, the value after 0.5 s has percent 0.25
                // and equals 0.25.
                percent = (Time.realtimeSinceStartup - startTime) / (pauseEndTime - startTime);
                valueType.Value = Mathf.Lerp(_lastChangedTimeScale, _lastTimeScale, percent);
                yield return 0;
            }

            // Lands on the exact saved value, since the last lerp step stops short of 1, then
            // clears the running mark.
            RestoreTimeScale();
            _lastChangedTimeScale = -1;
        }

        IEnumerator ChangeTimeScaleForTime(float timeScale, float duration)
        {
            ChangeTimeScale(timeScale, 0);

            // The wait is in real time. If a manual restore happens meanwhile, the final
            // RestoreTimeScale finds nothing saved and does nothing.
            float pauseEndTime = Time.realtimeSinceStartup + duration;

            while (Time.realtimeSinceStartup < pauseEndTime)
            {
                yield return 0;
            }

            RestoreTimeScale();
        }
    }
}
