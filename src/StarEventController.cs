/*
 * Forwards a star prefab's pointer events, with its path index, to the glyph.
 */
using UnityEngine;

public class StarEventController : MonoBehaviour {
    public int index;


    public void OnPointerEnter()
    {
        Glyph.instance.StarPointerEnter(index);
    }

    public void OnPointerDown()
    {
        Glyph.instance.StarPointerDown(index);
    }
}
