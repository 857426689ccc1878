/*
 * Slides content left by the width of its first child on a timer, then rotates that child to the
 * end so the strip can loop. The children are captured once at Start. Update counts down tickTime,
 * then calls Slide every frame until the move finishes and resets position and timer. Next skips
 * the remaining wait.
 */
using UnityEngine;
using System.Collections.Generic;

public class ImageSlider : MonoBehaviour
{
    public RectTransform content;
    public float tickTime = 1f;
    public float transitionTime = 0.5f;

    List<RectTransform> childList;
    float _timeUntilSlide;
    float _curTransitionTime;
    bool _reverse;

    void Start()
    {
        // Starting at rest matters because each slide lerps from zero.
        content.anchoredPosition = Vector2.zero;
        RefreshChilds();
        _timeUntilSlide = tickTime;
    }

    void RefreshChilds()
    {
        childList = new List<RectTransform>();

        RectTransform child;

        for (int i = 0; i < content.transform.childCount; i++)
        {
            child = content.transform.GetChild(i).GetComponent<RectTransform>();
            childList.Add(child);
        }
    }

    void Update()
    {
        _timeUntilSlide -= Time.deltaTime;
        if (_timeUntilSlide <= 0)
        {
            if (_reverse)
            {
                Slide();
            }
            else
            {
                Slide();
            }
        }
    }

    void Slide()
    {
        _curTransitionTime += Time.deltaTime / transitionTime;
        // The target is one first-child width to the left. A width of 300 moves content from (0,0)
        // to (-300,0) over transitionTime seconds.
        content.anchoredPosition = Vector2.Lerp(Vector2.zero, new Vector2(-childList[0].rect.width, 0), _curTransitionTime);

        if (_curTransitionTime >= 1)
        {
            SwitchChilds();

            // The reset to zero happens together with the reorder, so the next slide starts from
            // rest.
            content.anchoredPosition = Vector2.zero;
            _curTransitionTime = 0;
            _timeUntilSlide = tickTime;
            
        }
    }

    void SwitchChilds()
    {
        // At least two children are needed. The outgoing child becomes the last sibling, then the
        // next becomes the first. The list is rotated the same way, so childList[0] stays the
        // first sibling.
        childList[0].SetAsLastSibling();
        childList[1].SetAsFirstSibling();

        RectTransform temp = childList[0];
        childList.RemoveAt(0);
        childList.Add(temp);
    }

    public void Next()
    {
        _timeUntilSlide = 0;
    }

    public void Previous()
    {
        _reverse = true;
        _timeUntilSlide = 0;
    }
}
