/*
 * Gives a clock aligned to the server's by adding the offset from the last GetTimeFromServer
 * answer to the device's UTC time, and holds named BKTimers in a static dictionary. CreateTimer
 * first makes a GameObject kept across scene loads, whose Update ticks each registered timer every
 * frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the offset between the server's clock and this device's, and the named timers, which an
/// object kept across loads ticks each frame.
/// </summary>
public static class BKTimerManager
{
    private static TimeSpan _serverOffset = TimeSpan.Zero;
    private static Dictionary<string, BKTimer> _timers = new Dictionary<string, BKTimer>();
    private static Ticker _ticker;

    private class Ticker : MonoBehaviour
    {
        void Update()
        {
            // Iterates a copy of the values, so a timerEnded handler that creates a timer does not
            // break the enumeration.
            foreach (BKTimer timer in new List<BKTimer>(_timers.Values))
            {
                timer.Tick();
            }
        }
    }

    public static DateTime GetDate()
    {
        return DateTime.UtcNow + _serverOffset;
    }

    public static void GetTimeFromServer(Action<DateTime> callback)
    {
        RestIO.instance.Request<DateTime>("Time", "GetTime", null, new Action<object, Exception, object>[] { (obj, error, userState) =>
        {
            // On error the offset keeps its last value and callback is not called.
            if (error != null)
            {
                Debug.LogWarning("Server time error : " + error.Message);
                return;
            }
            // A server answer 5 s ahead of the device's UTC gives an offset of +5 s, which GetDate
            // then adds.
            _serverOffset = (DateTime)obj - DateTime.UtcNow;
            if (callback != null)
            {
                callback((DateTime)obj);
            }
        } }, null, false, true, RestIO.RESTMethod.GET);
    }

    public static BKTimer CreateTimer(string name, DateTime endDate)
    {
        var timer = new BKTimer { name = name, endDate = endDate };
        // A timer with an existing name replaces the old one, which is then no longer ticked.
        _timers[name] = timer;
        if (_ticker == null)
        {
            GameObject go = new GameObject("BKTimerManager");
            UnityEngine.Object.DontDestroyOnLoad(go);
            _ticker = go.AddComponent<Ticker>();
        }
        return timer;
    }

    public static BKTimer GetTimer(string name)
    {
        BKTimer timer;
        return _timers.TryGetValue(name, out timer) ? timer : null;
    }
}
