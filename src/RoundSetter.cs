using System;
using UnityEngine;

/// <summary>
/// Counts the slots of a fight: SlotRoundsNumber slots make a round, roundsNumber rounds the
/// fight. Each SlotEnded reports the slot; the last slot of a round ends the round, and the last
/// round reaches the limit.
/// </summary>
public class RoundSetter : MonoBehaviour
{
    public const int SlotRoundsNumber = 3;

    public static RoundSetter instance;

    public int roundsNumber = FighterManager.MAX_ROUND;

    public event Action<int> slotEnded;
    public event Action roundEnded;
    public event Action roundLimitReach;

    private int _currentRound = 1;
    private int _currentSlot = 0;
    private bool _roundLimitReached;

    public int CurrentRound
    {
        get { return _currentRound; }
    }

    /// <summary>
    /// The slot within the round, from 1 once the first slot has started.
    /// </summary>
    public int CurrentSlot
    {
        get { return _currentSlot; }
    }

    public bool RoundLimitReached
    {
        get { return _roundLimitReached; }
    }

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// Called at the end of each exchange. After the last slot of a round the next call starts a
    /// new round.
    /// </summary>
    public void SlotEnded()
    {
        if (_currentSlot >= SlotRoundsNumber)
        {
            _currentRound++;
            _currentSlot = 0;
        }
        _currentSlot++;
        if (slotEnded != null)
        {
            slotEnded(_currentSlot);
        }

        if (_currentSlot >= SlotRoundsNumber)
        {
            if (_currentRound >= roundsNumber)
            {
                _roundLimitReached = true;
                if (roundLimitReach != null)
                {
                    roundLimitReach();
                }
            }
            else if (roundEnded != null)
            {
                roundEnded();
            }
        }
    }
}
