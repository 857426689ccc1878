using System;

/// <summary>
/// One news shown on opening the game, until its end date.
/// </summary>
[Serializable]
public class WhatsNew : BaseC
{
    public string description;
    public DateTime endDate;
}
