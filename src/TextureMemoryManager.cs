using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps track of the textures loaded by the scripts, so they can be let go when scenes change.
/// </summary>
public static class TextureMemoryManager
{
    private static readonly HashSet<Texture2D> _textures = new HashSet<Texture2D>();

    /// <summary>
    /// A null texture is ignored.
    /// </summary>
    public static void AddTextureStatic(Texture2D texture)
    {
        if (texture != null)
        {
            _textures.Add(texture);
        }
    }

    /// <summary>
    /// Forgets the textures that have been destroyed since they were added.
    /// </summary>
    public static void RequestParseScene()
    {
        _textures.RemoveWhere(t => t == null);
    }
}
