/// <summary>
/// The arrows that move a carousel's content by one item.
/// </summary>
public class ArrowsContentMover
{
    public enum Direction
    {
        Left,
        Right
    }
}
