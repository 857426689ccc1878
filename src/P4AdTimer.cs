/*
 * Keeps a global multiplier that IncreaseMultiplicator raises up to maxMultiplicator. It falls
 * back to 1 once maxDelay seconds of Time.time have passed since the last increase, checked lazily
 * through Refresh on each read.
 */
using UnityEngine;
using UnityEngine.UI;


public class P4AdTimer
{

    #region Public Fields

    public static float maxDelay;

    #endregion

    #region Properties

    private static float _lastRefreshTime = 0.0f;


    private static uint _multiplicator = 1;

    public static int Multiplicator
    {
        get { Refresh(); return (int)_multiplicator; }
    }

    #endregion

    #region Methods
    public static uint maxMultiplicator = 4;

    public static void Init(float _maxDelay, uint _maxMultiplicator)
    {
        maxDelay = _maxDelay;
        maxMultiplicator = _maxMultiplicator;
        // Only the first Init records a start time; later calls only change the limits.
        if (_lastRefreshTime <= 0.0f)
        {
            _lastRefreshTime = Time.time;
        }
    }

    public static void Refresh()
    {
        float curTime = Time.time;
        float delta = curTime - _lastRefreshTime;

        if (delta >= maxDelay)
        {
            _multiplicator = 1;
        }

    }

    /// <summary>
    /// Example: with a maximum of 4, a multiplier of 3 raised by 2 gives 5, which is clamped to 4;
    /// each call also restarts the delay.
    /// </summary>
    public static void IncreaseMultiplicator(uint _times = 1)
    {
        Refresh();

        _lastRefreshTime = Time.time;


        _multiplicator += _times;

        if (_multiplicator > maxMultiplicator)
        {
            _multiplicator = maxMultiplicator;
        }

    }

    public static float GetRemainingTime()
    {

        return maxDelay - (Time.time - _lastRefreshTime);
    }
    #endregion
}
