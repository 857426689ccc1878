using UnityEngine;

/// <summary>
/// Sprites made from textures at run time.
/// </summary>
public static class SpriteTools
{
    /// <summary>
    /// A sprite covering the whole texture, pivot at its centre; null for no texture.
    /// </summary>
    public static Sprite CreateSprite(Texture2D texture)
    {
        if (texture == null)
        {
            return null;
        }
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }
}
