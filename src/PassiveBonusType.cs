/// <summary>
/// Kinds of passive bonus; Antidote is the only one.
/// </summary>
public enum PassiveBonusType
{
    Antidote
}
