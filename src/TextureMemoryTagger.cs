using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Registers the textures that an object and its children show with the TextureMemoryManager.
/// </summary>
public class TextureMemoryTagger : MonoBehaviour
{
    public void TagTextures()
    {
        foreach (SpriteRenderer r in GetComponentsInChildren<SpriteRenderer>())
        {
            if (r.sprite != null)
            {
                TextureMemoryManager.AddTextureStatic(r.sprite.texture);
            }
        }
        foreach (Image image in GetComponentsInChildren<Image>())
        {
            if (image.sprite != null)
            {
                TextureMemoryManager.AddTextureStatic(image.sprite.texture);
            }
        }
    }
}
