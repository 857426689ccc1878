using UnityEngine;

public static class RectTransformExtension
{
    /// <summary>
    /// The rect in world space: the local rect moved to the transform's position.
    /// </summary>
    public static Rect GetWorldRect(this RectTransform rectTransform)
    {
        Vector3 position = rectTransform.position;
        Rect rect = rectTransform.rect;
        return new Rect(position.x + rect.x, position.y + rect.y, rect.width, rect.height);
    }

    /// <summary>
    /// Whether the rect, in world space, overlaps the given area.
    /// </summary>
    public static bool IsVisible(this RectTransform rectTransform, Rect area)
    {
        return rectTransform.GetWorldRect().Overlaps(area);
    }
}
