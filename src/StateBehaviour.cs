/// <summary>
/// The moment of an animator state that an IOEventBehaviour reports.
/// </summary>
public enum StateBehaviour
{
    Enter,
    Exit
}
