/*
 * Switches sets of UI objects on and off, then fits a target RectTransform to its active children.
 * Display does nothing when TutorialManager.TutorialQuestion returns true. Otherwise it activates
 * objectsToDisplay, deactivates objectsToHide, starts one or both sizing coroutines according to
 * resize, and sets the scroll bar to 1. The coroutines wait for the end of the frame, so the
 * objects just toggled are measured in their new state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LayoutElementDisplayer : MonoBehaviour
{
    public enum Resize{None, Horizontal, Vertical, Both};

    public GameObject[] objectsToDisplay;
    public GameObject[] objectsToHide;
    public RectTransform objectToResize;
    public Scrollbar scrollBar;
    public Resize resize;

    public void Display()
    {
        if(TutorialManager.TutorialQuestion("BlockLayoutDisplayer"))
        {
            return;
        }

        for (int i = 0; i < objectsToDisplay.Length; i++)
        {
            objectsToDisplay[i].SetActive(true);
        }

        for (int i = 0; i < objectsToHide.Length; i++)
        {
            objectsToHide[i].SetActive(false);
        }

        if (objectToResize != null)
        {
            switch(resize)
            {
                case Resize.Horizontal:
                    // Resize.None matches no case, so the target keeps its size.
                    StartCoroutine(SetHorizontalSive());
                    break;

                case Resize.Vertical:
                    StartCoroutine(SetVerticalSize());
                    break;

                case Resize.Both:
                    StartCoroutine(SetHorizontalSive());
                    StartCoroutine(SetVerticalSize());
                    break;
            }
        }

        if(scrollBar != null)
        {
            // This is set at once, before the sizing coroutines have run.
            scrollBar.value = 1;
        }           
    }

    IEnumerator SetVerticalSize()
    {
        yield return new WaitForEndOfFrame();

        VerticalLayoutGroup vLayout = objectToResize.GetComponent<VerticalLayoutGroup>();

        List<RectTransform> childs = new List<RectTransform>();

        for (int i = 0; i < objectToResize.transform.childCount; i++)
        {
            childs.Add(objectToResize.transform.GetChild(i).GetComponent<RectTransform>());
        }

        float heigth = 0;
        for (int i = 0; i < childs.Count; i++)
        {
            // Each active child adds its height plus the VerticalLayoutGroup spacing, or 0 when
            // there is no such group; padding is not added. Two active children 40 high with
            // spacing 5 give 90.
            if (childs[i].gameObject.activeInHierarchy)
                heigth += childs[i].sizeDelta.y + (vLayout != null?vLayout.spacing:0);
        }

        objectToResize.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, heigth);
    }

    IEnumerator SetHorizontalSive()
    {
        yield return new WaitForEndOfFrame();

        HorizontalLayoutGroup hLayout = objectToResize.GetComponent<HorizontalLayoutGroup>();

        List<RectTransform> childs = new List<RectTransform>();

        for (int i = 0; i < objectToResize.transform.childCount; i++)
        {
            childs.Add(objectToResize.transform.GetChild(i).GetComponent<RectTransform>());
        }

        float width = 0;
        for (int i = 0; i < childs.Count; i++)
        {
            // This is the same sum across x, using widths and HorizontalLayoutGroup spacing, with
            // no padding.
            if (childs[i].gameObject.activeInHierarchy)
                width += childs[i].sizeDelta.x + (hLayout!=null?hLayout.spacing:0);
        }

        objectToResize.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
    }
}
