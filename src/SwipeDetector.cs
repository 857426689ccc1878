/*
 * Each frame it follows the one touch and raises SwipedLeft or SwipedRight when a touch that began
 * inside the rect given to SetSwipeRect ends at least minDistance pixels to that side; before a
 * rect is set, nothing happens.
 */
using System;
using UnityEngine;

/// <summary>
/// Tells of a horizontal swipe (one finger, at least minDistance pixels) that starts on its rect.
/// </summary>
public class SwipeDetector : MonoBehaviour
{
    public float minDistance = 50f;

    public event Action SwipedLeft;
    public event Action SwipedRight;

    private RectTransform _swipeRect;
    private Vector2 _start;
    private bool _tracking;

    public void SetSwipeRect(RectTransform rect)
    {
        _swipeRect = rect;
    }

    void Update()
    {
        if (Input.touchCount != 1 || _swipeRect == null)
        {
            return;
        }
        Touch touch = Input.GetTouch(0);
        if (touch.phase == TouchPhase.Began)
        {
            _start = touch.position;
            // The touch is made relative to the rect's transform position before it is tested
            // against the rect.
            _tracking = _swipeRect.rect.Contains(touch.position - (Vector2)_swipeRect.position);
        }
        else if (_tracking && touch.phase == TouchPhase.Ended)
        {
            _tracking = false;
            // Only horizontal travel counts: from x 300 to 230 gives -70, past -50, so SwipedLeft
            // fires.
            float delta = touch.position.x - _start.x;
            if (delta <= -minDistance && SwipedLeft != null)
            {
                SwipedLeft();
            }
            else if (delta >= minDistance && SwipedRight != null)
            {
                SwipedRight();
            }
        }
    }
}
