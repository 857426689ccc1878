using UnityEngine;

/// <summary>
/// A segment between two grid points of the glyph.
/// </summary>
public class Line
{
    public Vector2 start;
    public Vector2 end;
    public bool vertical;
    public bool horizontal;

    public Line(Vector2 start, Vector2 end)
    {
        this.start = start;
        this.end = end;
        vertical = start.x == end.x;
        horizontal = start.y == end.y;
    }

    /// <summary>
    /// True when the two segments cross at a point inside both; segments that only share an end
    /// (the path goes on from a star) do not cross.
    /// </summary>
    public bool IsCrossing(Line other)
    {
        float d1 = Side(other.start, other.end, start), d2 = Side(other.start, other.end, end);
        float d3 = Side(start, end, other.start), d4 = Side(start, end, other.end);
        return d1 * d2 < 0 && d3 * d4 < 0;
    }

    private static float Side(Vector2 a, Vector2 b, Vector2 p)
    {
        return (b.x - a.x) * (p.y - a.y) - (b.y - a.y) * (p.x - a.x);
    }
}
