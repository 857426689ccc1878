using UnityEngine;

/// <summary>
/// A child of a LayoutGrid: its size in the grid, and the offset of its own origin from its slot.
/// </summary>
public class LayoutGridElement : MonoBehaviour
{
    public Vector2 size;
    public Vector2 origin;
}
