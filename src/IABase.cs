/// <summary>
/// Shared definitions of the bots.
/// </summary>
public class IABase
{
    public enum IADifficulty
    {
        Easy,
        Medium,
        Hard
    }
}
