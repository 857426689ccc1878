// Stand-in for Beat Synchronizer (SynchronizerData, BeatObserver): no music is analysed, so no beat is ever observed.
using System;
using UnityEngine;

public class SynchronizerData
{
    [Flags]
    public enum BeatType
    {
        None = 0,
        OffBeat = 1,
        OnBeat = 2,
        UpBeat = 4,
        DownBeat = 8
    }

    public enum BeatValue
    {
        None,
        WholeBeat,
        HalfBeat,
        QuarterBeat,
        EighthBeat,
        SixteenthBeat
    }
}

public class BeatObserver : MonoBehaviour
{
    public SynchronizerData.BeatType beatMask;
}
