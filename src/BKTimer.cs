using System;

/// <summary>
/// A named count-down to a date of the server's clock.
/// </summary>
public class BKTimer
{
    public string name;
    public DateTime endDate;

    public TimeSpan TimeLeft
    {
        get { return endDate - BKTimerManager.GetDate(); }
    }
}
