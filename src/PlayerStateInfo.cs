/*
 * Shows one status icon whose durationImg fill grows as its duration counts down, one step each
 * time a RoundSetter slot ends while the object is enabled. Duration(value, true) starts a state.
 * Disable, followed by the next Duration call, runs a closing fill and then deactivates the
 * object.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerStateInfo : MonoBehaviour, ITooltipValue
{
    private const float animateStateTime = 0.5f;

    public Image image;
    public Image durationImg;

    StateType _stateType;

    public string TooltipStringValue {
        // Replaces %duration% in the tooltip with the remaining duration.
        get { return _tooltip.Replace("%duration%", _duration.ToSpaceString()); }
        set { _tooltip = value; }
    }

    string _tooltip;
    int _duration;
    int _lastMaxDuration;

    /// <summary>
    /// Skips the decrement at the first slot end after a state starts.
    /// </summary>
    bool _first = false;
    bool _disable;

    float _currentAnimationTime = -1;

    public int Duration()
    {
        return _duration;
    }

    public void Duration(int duration, bool init = false)
    {
        _duration = duration;

        if (init)
        {
            _lastMaxDuration = _duration;
            _first = true;
            _disable = false;
            durationImg.fillAmount = 0;
        }

        if (_lastMaxDuration > 0 || _disable)
        {
            _currentAnimationTime = animateStateTime;

            // When closing, the fill targets full: the max becomes 1 and the duration 0.
            if (_disable)
            {
                _lastMaxDuration = 1;
                _duration = 0;
            }
        }
    }

    public void Disable()
    {
        _disable = true;
    }

    void Update()
    {
        if (_currentAnimationTime != -1 && _lastMaxDuration != 0)
        {
            // Over 0.5 seconds the fill eases toward 1 - duration / max. Example: max 4 and
            // duration 3 end at 0.25.
            durationImg.fillAmount = Mathf.Lerp((1 - ((float)_duration / (float)_lastMaxDuration)), (1 - (float)(_duration + 1) / (float)_lastMaxDuration), _currentAnimationTime);

            _currentAnimationTime -= Time.deltaTime;
            if (_currentAnimationTime < 0)
            {
                _currentAnimationTime = -1;

                if (_disable)
                {
                    gameObject.SetActive(false);
                }
            }
        }
    }

    void OnEnable()
    {
        RoundSetter.instance.slotEnded += OnSlotEnded;
    }

    void OnSlotEnded(int slot)
    {
        if (!_first)
            Duration(_duration - 1);

        _first = false;
    }

    void OnDisable()
    {
        RoundSetter.instance.slotEnded -= OnSlotEnded;
        _first = false;
    }
}
