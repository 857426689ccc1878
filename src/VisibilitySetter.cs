/*
 * Activates or deactivates registered objects depending on whether their RectTransform lies within
 * a visibility rectangle. VisibilitySetter takes the world rect once at Start and asks every item
 * to update each frame. An item checks only while its own rect is active, and changes its target
 * only when the result differs from last time.
 */
using UnityEngine;
using System.Collections.Generic;

public class VisibilitySetter : MonoBehaviour
{
    [Header("Visibility")]
    public RectTransform visibilityRectTransform;

    [SerializeField, Header("Items")]
    private List<VisibilitySetterItem> itemList;

    Rect _visibilityRect;

    public void Start()
    {
        if (itemList == null)
        {
            itemList = new List<VisibilitySetterItem>();
        }

        // Measured once, so later moves or resizes of the visibility area are not picked up.
        _visibilityRect = visibilityRectTransform.GetWorldRect();
    }

    public void AddItem(VisibilitySetterItem item)
    {
        // Items missing a rect or target are dropped without a message. Duplicates are logged and
        // skipped.
        if (item != null && item.itemRect != null && item.toSetObject != null)
        {
            if (!itemList.Contains(item))
            {
                itemList.Add(item);
            }
            else
            {
                Debug.LogWarning("Object not added to list because already exist.");
            }
        }
    }

    public void RemoveItem(VisibilitySetterItem item)
    {
        // Removing an item that is not in the list does nothing.
        if (itemList.Contains(item))
        {
            itemList.Remove(item);
        }
    }

    public void ClearItems()
    {
        itemList.Clear();
    }

    void Update()
    {
        for (int i = 0; i < itemList.Count; i++)
        {
            itemList[i].UpdateVisibility(_visibilityRect);
        }
    }
}

public class VisibilitySetterItem : MonoBehaviour
{
    public RectTransform itemRect;
    public GameObject toSetObject;

    /// <summary>
    /// Starts true, so the first check acts only when the item is out of view. An item visible from
    /// the start never gets SetActive(true).
    /// </summary>
    bool _lastVisibility = true;

    public void UpdateVisibility(Rect visibilityRect)
    {
        // While the rect is inactive, the check is skipped and the last state kept.
        if (itemRect.gameObject.activeInHierarchy)
        {
            bool visibility = itemRect.IsVisible(visibilityRect);
            SetVisibility(visibility);
        }
    }

    void SetVisibility(bool isVisible)
    {
        if (isVisible != _lastVisibility)
        {
            SetObjectVisibility(isVisible);
            _lastVisibility = isVisible;
        }
    }

    /// <summary>
    /// Virtual so subclasses can show or hide in another way.
    /// </summary>
    protected virtual void SetObjectVisibility(bool isVisible)
    {
        toSetObject.SetActive(isVisible);
    }
}
