using System;

/// <summary>
/// A named count-down to a date of the server's clock; timerEnded is raised once, on the first
/// frame its end has passed.
/// </summary>
public class BKTimer
{
    public string name;
    public DateTime endDate;
    public event Action timerEnded;

    private bool _ended;

    public TimeSpan TimeLeft
    {
        get { return endDate - BKTimerManager.GetDate(); }
    }

    internal void Tick()
    {
        if (!_ended && TimeLeft <= TimeSpan.Zero)
        {
            _ended = true;
            if (timerEnded != null)
            {
                timerEnded();
            }
        }
    }
}
