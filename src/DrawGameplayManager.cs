using System;
using UnityEngine;

/// <summary>
/// The draw mini-game: on a draw both players trace a gesture, and the better score wins. Keeps
/// the local and the received gesture results.
/// </summary>
public class DrawGameplayManager : MonoBehaviour
{
    [Serializable]
    public class GestureResult
    {
        public Player playerID;
        /// <summary>
        /// How much of the gesture was traced, 0 to 100, in time seconds.
        /// </summary>
        public int completion;
        public float time;

        /// <summary>
        /// Completion per second: the more traced and the faster, the better.
        /// </summary>
        public float score
        {
            get { return time > 0f ? completion / time : completion; }
        }
    }

    /// <summary>
    /// What a bot of each difficulty (Easy, Medium, Hard) completes of a gesture, and in how long.
    /// </summary>
    private static readonly RangeAttribute[] _iaCompletion = { new RangeAttribute(40f, 70f), new RangeAttribute(60f, 90f), new RangeAttribute(80f, 100f) };
    private static readonly RangeAttribute[] _iaTime = { new RangeAttribute(3f, 5f), new RangeAttribute(2f, 4f), new RangeAttribute(1f, 3f) };

    public static RangeAttribute GetIACompletionRange(IABase.IADifficulty difficulty)
    {
        return _iaCompletion[(int)difficulty];
    }

    public static RangeAttribute GetIATimeRange(IABase.IADifficulty difficulty)
    {
        return _iaTime[(int)difficulty];
    }

    private static GestureResult _localResult;
    private static GestureResult _remoteResult;

    public static GestureResult GetLocalGestureResult()
    {
        return _localResult;
    }

    public static GestureResult GetRemoteGestureResult()
    {
        return _remoteResult;
    }

    public static void OnReceiveGestureStatic(GestureResult gestureResult)
    {
        _remoteResult = gestureResult;
    }
}
