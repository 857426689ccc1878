/*
 * Cycles through the images under content by fading the front one out to reveal the next, on a
 * timer. RefreshChilds builds the image list in index order and one toggle per image. Update
 * counts down tickTime, then calls Fade every frame until the transition ends. The end of a
 * transition sets the current index, updates the toggles and raises ImageDisplayed. Next and
 * Previous only set request flags that Update consumes between fades.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ImageFader : MonoBehaviour {

    [Header("Times")]
    public float tickTime = 1f;
    public float transitionTime = 0.5f;

    [Header("Ressources")]
    public RectTransform content;

    [Header("Index displayers")]
    public ImageFaderIndexDisplayer indexDisplayerItem;

    [Header("Options")]
    public bool getChildOnStart = true;

    List<ImageFaderChild> childList;
    List<ImageFaderIndexDisplayer> toggleList;

    /// <summary>
    /// Fade target: white with zero alpha, so the Lerp changes only the alpha.
    /// </summary>
    Color whiteZeroAlpha = Color.white.SetAlphaZero();
    float _timeUntilFade;
    float _curTransitionTime;
    /// <summary>
    /// _requestSwitch and _requestReverse hold a pending Next or Previous. _reverse is the
    /// direction of the fade itself and returns to forward after each fade.
    /// </summary>
    bool _requestSwitch;
    bool _requestReverse;
    bool _reverse;

    int _currentIndex;

    public event System.Action<int> ImageDisplayed;

    public int DisplayedIndex
    {
        get { return _currentIndex; }
    }

    void Start()
    {
        if(getChildOnStart)
        {
            RefreshChilds();
        }
        _timeUntilFade = tickTime;
        _curTransitionTime = 0;
        _currentIndex = 0;
    }

    public void RefreshChilds()
    {
        childList = new List<ImageFaderChild>();

        ImageFaderChild child;

        // The first child is the last image
        for (int i = 0; i < content.transform.childCount; i++)
        {
            child = content.transform.GetChild(i).GetComponent<ImageFaderChild>();
            // With three children, siblings 0, 1 and 2 get indexes 2, 1 and 0, so the last
            // sibling, drawn on top, is image 0.
            child.SetIndex(content.transform.childCount - i - 1);
            childList.Add(child);
        }

        // After the reverse, childList[k].Index equals k, which Update and Fade rely on when
        // indexing by _currentIndex.
        childList.Reverse();

        if (indexDisplayerItem != null && childList.Count > 1)
        {
            if(toggleList != null)
            {
                // The template sits at position 0 and is kept as toggle 0. Removing it first means
                // the loop destroys only the clones.
                toggleList.RemoveAt(0);
                for(int i =0; i < toggleList.Count; i++)
                {
                    Destroy(toggleList[i].gameObject);
                }
            }
            toggleList = new List<ImageFaderIndexDisplayer>();
            toggleList.Add(indexDisplayerItem);
            toggleList[0].SetIndex(0);

            // Count minus one clones, so there is one toggle per image. With zero or one image, no
            // toggles are built and any earlier list is left as it is.
            for(int i = 0; i < childList.Count - 1; i++)
            {
                ImageFaderIndexDisplayer obj = Instantiate(indexDisplayerItem);
                obj.transform.SetParent(indexDisplayerItem.transform.parent);
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                obj.SetIndex(i + 1);
                toggleList.Add(obj);
            }

            ToggleCurrent();
        }
    }

    void ToggleCurrent()
    {
        if (toggleList != null)
        {
            for (int i = 0; i < toggleList.Count; i++)
            {
                toggleList[i].ToggleIndex(_currentIndex);
            }
        }
    }

    void Update()
    {
        // At least two images are needed to cycle.
        if (childList != null && childList.Count > 1)
        {
            _timeUntilFade -= Time.deltaTime;
            if (_timeUntilFade <= 0)
            {
                // The index wraps around. With three images, forward from 2 goes to 0 and reverse
                // from 0 goes to 2.
                int nextChild = _currentIndex + (_reverse ? -1 : 1);

                if (nextChild == childList.Count)
                {
                    nextChild = 0;
                }
                else if (nextChild < 0)
                {
                    nextChild = childList.Count - 1;
                }

                // While the timer stays at or below zero, Fade is called every frame until the
                // transition finishes and resets the timer.
                Fade(_currentIndex, nextChild);
            }
            else if (_requestSwitch)
            {
                // Requests are honoured only while no fade is running. A request made mid-fade
                // waits. Zeroing the timer starts the fade on the next frame in the requested
                // direction.
                _reverse = _requestReverse;
                _timeUntilFade = 0;
                _requestSwitch = false;
                _requestReverse = false;
            }
        }
    }

    void Fade(int fadedChildIndex, int nextChildIndex)
    {
        // Reorganise childs
        if (_curTransitionTime <= 0)
        {
            // On the first frame of a fade only, the next image moves just below the fading one in
            // sibling order so it shows through. For example, a fading image at sibling 2 puts the
            // next at sibling 1, and the Clamp keeps index 0 in range.
            int maxChild = childList[0].transform.parent.childCount - 1;
            int fadedIndex = childList[fadedChildIndex].transform.GetSiblingIndex();

            childList[nextChildIndex].transform.SetSiblingIndex(Mathf.Clamp(fadedIndex - 1,0,maxChild));
            // Made opaque again because it may still be transparent from an earlier fade-out.
            childList[nextChildIndex].fadedImage.color = Color.white;
        }

        // Change alpha
        _curTransitionTime += Time.deltaTime / transitionTime;
        childList[fadedChildIndex].fadedImage.color = Color.Lerp(Color.white, whiteZeroAlpha, _curTransitionTime);

        if (_curTransitionTime >= 1)
        {
            // Equal to nextChildIndex, since childList[k].Index is k.
            _currentIndex = childList[nextChildIndex].Index;
            ToggleCurrent();
            // Direction resets, so Previous moves back one step only.
            _reverse = false;
            _curTransitionTime = 0;
            _timeUntilFade = tickTime;

            if (ImageDisplayed != null)
            {
                ImageDisplayed(_currentIndex);
            }
        }
    }

    public void Next()
    {
        _requestSwitch = true;
    }

    public void Previous()
    {
        _requestReverse = true;
        _requestSwitch = true;
    }
}
