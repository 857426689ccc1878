/*
 * Pushes one color onto lists of UI Images and Texts, in edit mode as well as play mode. Ticking
 * searchInChildren refills both lists from the children once and then clears itself. The color is
 * reapplied only when it differs from the last color applied.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[ExecuteInEditMode]
public class GlobalItemColorChanger : MonoBehaviour {

    public bool searchInChildren;
    public Color globalImageColor = Color.white;
    public List<Image> images = new List<Image>();
    public List<Text> texts = new List<Text>();

    public bool textOnlyAlpha = true;

    /// <summary>
    /// Starts at white, so a globalImageColor left at white is not pushed until it changes. After a
    /// rescan, the new components also wait for the next color change.
    /// </summary>
    Color _lastColor = Color.white;

    void Update()
    {
        if (searchInChildren)
        {
            FillComponentList<Image>(ref images);
            FillComponentList<Text>(ref texts);
            // Reset right away so the scan runs once per tick of the checkbox, not every frame.
            searchInChildren = false;
        }

        if (_lastColor != globalImageColor)
        {
            UpdateColors(globalImageColor);
            _lastColor = globalImageColor;
        }
    }

    void UpdateColors(Color color)
    {
        if (images != null && images.Count > 0)
        {
            for (int i = 0; i < images.Count; i++)
            {
                images[i].color = color;
            }
        }

        if (texts != null && texts.Count > 0)
        {
            for (int i = 0; i < texts.Count; i++)
            {
                if (textOnlyAlpha)
                {
                    // Only alpha is copied here. A red text under color (1,1,1,0.5) stays red at
                    // half opacity.
                    texts[i].color = texts[i].color.SetAlpha(color.a);
                }
                else
                {
                    texts[i].color = color;
                }
            }
        }
    }

    void FillComponentList<T>(ref List<T> componentList)
    {
        // Clearing first makes a rescan replace the list instead of appending duplicates.
        componentList.Clear();
        T[] components = transform.GetComponentsInAllChildren<T>();
        if (components != null && components.Length > 0)
        {
            componentList.AddRange(components);
        }
    }
}
