/*
 * Base popup that fills a grid with one prefab instance per ScrollableObject and tracks a single
 * selection. It holds an optional validate action that runs when the button is pressed. A click on
 * an item runs the caller's callback, then OnItemClick, which unlocks the validate button and
 * clears every border. After that, the clicked item turns its own border back on.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class PopUpScrollable : PopUpInfo
{
    public Transform scrollableGrid;
    public GameObject scrollableItemPrefab;
    public Button validButton;
    protected Action _onValidate;
    public ScrollableItem[] items;

    /// <summary>
    /// Replaces the items array with new instances but does not destroy any earlier ones.
    /// </summary>
    public virtual void LoadScrollabledList(List<ScrollableObject> scrollableObjectList, Action<ScrollableObject> OnItemClickCallback, Action OnValidate)
    {
        items = new ScrollableItem[scrollableObjectList.Count];
        _onValidate = OnValidate;

        for (int i = 0; i < scrollableObjectList.Count; i++)
        {
            ScrollableItem tmpItem = Instantiate(scrollableItemPrefab).GetComponent<ScrollableItem>();
            // Passing false keeps the prefab's local layout instead of its world position when
            // parenting under the grid.
            tmpItem.transform.SetParent(scrollableGrid,false);
            tmpItem.transform.localScale = Vector3.one;

            // The two callbacks are combined into one delegate, so the caller's callback runs
            // first and OnItemClick second. A null caller callback leaves only OnItemClick.
            tmpItem.InitScrollableItem(scrollableObjectList[i], OnItemClickCallback + OnItemClick);

            items[i] = tmpItem;
        }

        if (validButton != null)
            validButton.interactable = false;

        InitPopUp();
    }

    protected virtual void InitPopUp()
    {
        
    }

    protected virtual void OnItemClick(ScrollableObject item)
    {
        if (validButton != null && !validButton.interactable)
            validButton.interactable = true;

        for (int i = 0; i < items.Length; i++)
            if (items[i].border != null)
                items[i].border.enabled = false;
    }

    /// <summary>
    /// Runs the stored validate action if there is one, then hides the popup.
    /// </summary>
    public void OnBtnClick()
    {
        if(_onValidate != null)
            _onValidate();


        Hide();
    }

    /// <summary>
    /// Data for one grid entry. The parametters array carries item-specific objects that subclasses
    /// cast back to their own types.
    /// </summary>
    public class ScrollableObject
    {
        public int objectId;
        public Sprite img;
        public bool selected = false;

        public object[] parametters;
    }
}
