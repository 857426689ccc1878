/*
 * Resizes its own RectTransform to fit the children of a grid, horizontal or vertical layout group
 * on the same object. Start caches the group components that the Grid, hGroup and vGroup flags
 * select. While isSizeSet is false, Update starts one sizing coroutine, checking grid first, then
 * horizontal, then vertical. Each coroutine waits for the end of the frame, measures the children,
 * sets the size and calls OnResize if it is set. Resize clears the flag, so the next Update
 * measures again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class GridSizeAdaptor : MonoBehaviour
{

    public bool Grid;
    public bool vGroup;
    public bool hGroup;

    public bool preferedSize;

    GridLayoutGroup _gridGroup;
    HorizontalLayoutGroup _hLayoutGroup;
    VerticalLayoutGroup _vLayoutGroup;

    RectTransform itemRef;

    int _lastItemNumber;
    public bool isSizeSet = false;

    /// <summary>
    /// Called after each finished resize; none of the coroutines use its char result.
    /// </summary>
    public Func<char> OnResize;

    // Use this for initialization
    void Start()
    {
        if (Grid)
        {
            _gridGroup = GetComponent<GridLayoutGroup>();
        }

        if(hGroup)
        {
            _hLayoutGroup = GetComponent<HorizontalLayoutGroup>();
        }

        if (vGroup)
        {
            _vLayoutGroup = GetComponent<VerticalLayoutGroup>();
        }

        itemRef = GetComponent<RectTransform>();
    }

    void Update()
    {
        // si on a un grid group
        if (_gridGroup && !isSizeSet)
        {
            // The flag is set before the coroutine starts, so later frames start no duplicate
            // until Resize clears it.
            isSizeSet = true;
            // Rows are the child count divided by the column constraint and rounded up, so 7
            // children with constraintCount 3 give 3 rows; inactive children are counted too.
            StartCoroutine(SetGridSize(_gridGroup.constraintCount, Mathf.CeilToInt((float)(_gridGroup.transform.childCount) / _gridGroup.constraintCount)));
        }
        else if (_hLayoutGroup && !isSizeSet)
        {
            isSizeSet = true;
            StartCoroutine(SetHorizontalSize());
        }
        else if (_vLayoutGroup && !isSizeSet)
        {
            isSizeSet = true;
            StartCoroutine(SetVerticalSize());
        }
    }


    public void Resize()
    {
        isSizeSet = false;
    }

    /// <summary>
    /// This overload measures nothing: it waits delay seconds and then asks for a new measurement
    /// through Resize.
    /// </summary>
    public IEnumerator SetVerticalSize(float delay)
    {
        yield return new WaitForSeconds(delay);

        Resize();
    }

    public IEnumerator SetVerticalSize()
    {
        // Waiting until the end of the frame means child sizes are read after that frame's layout
        // work.
        yield return new WaitForEndOfFrame();

        List<RectTransform> childs = new List<RectTransform>();

        for (int i = 0; i < _vLayoutGroup.transform.childCount; i++)
        {
            childs.Add(_vLayoutGroup.transform.GetChild(i).GetComponent<RectTransform>());
        }  

        float heigth = 0;
        for (int i = 0; i < childs.Count; i++)
        {
            // Inactive children add nothing, and each active child adds its height plus one
            // spacing. With heights 50 and 30, spacing 10 and padding 5 top and bottom, the total
            // is 50+10+30+10+10 = 110. With preferedSize set, the preferred height replaces
            // sizeDelta.y.
            if(childs[i].gameObject.activeInHierarchy && !preferedSize)
                heigth += childs[i].sizeDelta.y + _vLayoutGroup.spacing;
			else if(childs[i].gameObject.activeInHierarchy)
				heigth += LayoutUtility.GetPreferredHeight(childs[i].gameObject.GetComponent<RectTransform>()) + _vLayoutGroup.spacing;
        }

        RectTransform recttransform = this.gameObject.GetComponent<RectTransform>();
        recttransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, heigth + (_vLayoutGroup.padding.top + _vLayoutGroup.padding.bottom)); 

        if(OnResize != null)
        {
            OnResize();
        }            
    }

    public IEnumerator SetHorizontalSize()
    {
        yield return new WaitForEndOfFrame();

        List<RectTransform> childs = new List<RectTransform>();

        for (int i = 0; i < _hLayoutGroup.transform.childCount; i++)
        {
            childs.Add(_hLayoutGroup.transform.GetChild(i).GetComponent<RectTransform>());
        }

        float width = 0;
        for (int i = 0; i < childs.Count; i++)
        {
            // This is the same sum on the x axis: each active child adds its width, or its
            // preferred width, plus spacing, and left and right padding are added at the end.
            if (childs[i].gameObject.activeInHierarchy && !preferedSize)
            {
                width +=  childs[i].sizeDelta.x;
                width += _hLayoutGroup.spacing;
            }
            else if (childs[i].gameObject.activeInHierarchy)
                width += LayoutUtility.GetPreferredWidth(childs[i].gameObject.GetComponent<RectTransform>()) + _hLayoutGroup.spacing;
        }

        RectTransform recttransform = this.gameObject.GetComponent<RectTransform>();
        recttransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width + (_hLayoutGroup.padding.left + _hLayoutGroup.padding.right));

        if (OnResize != null)
        {
            OnResize();
        }
    }

    public IEnumerator SetGridSize(int HorizontalItem, int VerticalItem)
    {
        yield return new WaitForEndOfFrame();

        int hItem = 0;
        int vItem = 0;

        // A count of -1 means it is derived from the other count. With 7 children and 3 per row,
        // integer division gives 7 / 3 + 1 = 3 rows.
        if (VerticalItem == -1 && HorizontalItem != -1)
        {
            vItem = transform.childCount / HorizontalItem + 1;
        }
        else
        {
            vItem = VerticalItem;
        }

        if (HorizontalItem == -1 && VerticalItem != -1)
        {
            hItem = transform.childCount % VerticalItem;
        }
        else
        {
            hItem = HorizontalItem;
        }
		
		// The size is padding, plus the cells, plus one gap fewer than there are cells. With 3
		// columns 100 wide, spacing 10 and padding 5 on each side, this gives 10 + 300 + 20 = 330.
		itemRef.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _gridGroup.padding.left + _gridGroup.padding.right + (hItem * _gridGroup.cellSize.x + (hItem - 1) * _gridGroup.spacing.x));
		itemRef.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _gridGroup.padding.top + _gridGroup.padding.bottom + (vItem * _gridGroup.cellSize.y + (vItem - 1) * _gridGroup.spacing.y));

        if (OnResize != null)
        {
            OnResize();
        }
    }

    void ResetYPosition()
    {
        // Keeps x and moves the anchored y back to 0.
        itemRef.anchoredPosition = new Vector2(itemRef.anchoredPosition.x, 0);
    }
}
