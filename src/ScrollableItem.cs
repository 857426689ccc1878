/*
 * Base grid entry that keeps its ScrollableObject and click callback, shows the object's sprite,
 * and highlights its own border when clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ScrollableItem : MonoBehaviour
{
    public Image skinImage;
    public Image border;
    public PopUpScrollable.ScrollableObject scrollableObject;

    protected Action<PopUpScrollable.ScrollableObject> _onClickItem;

    /// <summary>
    /// Stores the data and callback; the sprite is only set when a skin image is assigned.
    /// </summary>
    public virtual void InitScrollableItem(PopUpScrollable.ScrollableObject scrollableObject, Action<PopUpScrollable.ScrollableObject> onClick)
    {
        this.scrollableObject = scrollableObject;
        _onClickItem = onClick;

        if (skinImage != null)
            skinImage.sprite = scrollableObject.img;
    }

    public virtual void UpdateScrollableItem()
    {
    }

    /// <summary>
    /// The callback runs before the border is enabled, so a popup clearing all borders in its
    /// callback does not hide this item's highlight.
    /// </summary>
    public virtual void OnClick()
    {
        if(_onClickItem != null)
            _onClickItem(scrollableObject);

        if(border != null)
            border.enabled = true;
    }
}
