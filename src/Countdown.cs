/*
 * Tracks a delay measured from construction with Time.time. Refresh sets timesup once the delay
 * has passed, and GetRemainingTime returns what is left: 10 s built at 3 s gives 5 at 8 s, and
 * goes negative afterwards.
 */
using UnityEngine;

public class Countdown
{
    public float maxDelay;
    public float _lastRefreshTime;
    public bool timesup = false;

    public Countdown(float _maxDelay)
    {
        maxDelay = _maxDelay;
        if (_lastRefreshTime <= 0)
        {
            _lastRefreshTime = Time.time;
        }
    }

    public void Refresh()
    {
        var now = Time.time;
        var deltaSec = now - _lastRefreshTime;

        if (deltaSec >= maxDelay)
        {
            timesup = true;
        }
    }

    public float GetRemainingTime()
    {
        Refresh();
        return maxDelay - (Time.time - _lastRefreshTime);
    }
}
