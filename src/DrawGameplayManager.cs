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
        public float score;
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
