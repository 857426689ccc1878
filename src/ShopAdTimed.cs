/*
 * Tracks a reward multiplier for ads. The multiplier grows each time IncreaseMultiplicator runs,
 * and it falls back to 1 once maxDelay seconds pass with no further increase. Time is measured
 * with Unity's Time.time.
 */
using UnityEngine;

public static class ShopAdTimed
{
    public static float maxDelay;
    private static float _lastRefreshTime;
    private static uint _multiplicator = 1;
    public static int Multiplicator
    {
        // Refresh runs before every read, so an expired multiplier reads as 1 rather than its old
        // value.
        get
        {
            ShopAdTimed.Refresh();
            return (int)ShopAdTimed._multiplicator;
        }
    }
    public static void Init(float _maxDelay)
    {
        ShopAdTimed.maxDelay = _maxDelay;
        // An existing timestamp is kept, so calling Init again on each shop visit does not restart
        // a running window.
        if (ShopAdTimed._lastRefreshTime <= 0)
        {
            ShopAdTimed._lastRefreshTime = Time.time;
        }
    }
    public static void Refresh()
    {
        float _currentTime = Time.time;
        float _delayToCompare = _currentTime - ShopAdTimed._lastRefreshTime;
        if (_delayToCompare >= ShopAdTimed.maxDelay)
        {
            ShopAdTimed._multiplicator = 1;
        }
    }
    public static void IncreaseMultiplicator(uint _times = 1)
    {
        // Each increase restarts the window. For example, with maxDelay 3600 an ad at time 100
        // keeps the multiplier until time 3700.
        ShopAdTimed._lastRefreshTime = Time.time;
        ShopAdTimed._multiplicator += _times;
    }
    public static float GetRemainingTime()
    {
        // Once the window has passed, the result is negative. For example, maxDelay 3600 and an
        // elapsed time of 4000 gives -400.
        return ShopAdTimed.maxDelay - (Time.time - ShopAdTimed._lastRefreshTime);
    }
}
