/// <summary>
/// The kind of state an icon of a life bar shows.
/// </summary>
public enum StateType
{
    Buff,
    Debuff,
    Handicap
}
