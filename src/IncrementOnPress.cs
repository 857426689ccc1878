/*
 * Moves units one at a time between two numeric text fields, and repeats the move while the
 * pointer is held. Increment parses both texts, shifts one unit toward the chosen side when the
 * source is above zero, then raises the static OnIncrement event. Holding the pointer for
 * timeToAutoIncrement seconds starts AutoIncrement, which repeats the last direction every
 * interval seconds. Releasing stops it and restores the interval.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class IncrementOnPress : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public Text textToIncrement;
    public Text textToDecrement;

    public float timeToAutoIncrement = 1.0f;
    public float interval = 0.4f;
    float _originalInterval; 

    float _iterator = 0.5f;

    public delegate void Incrementhandler();
    public static event Incrementhandler OnIncrement;

    bool _auto;
    bool _decrement;

    bool _countTime;
    float _lastPressTime;

    void Start()
    {
        textToIncrement.text = "0";
        _originalInterval = interval;
    }

    void Update()
    {
        if (_countTime)
        {
            _lastPressTime += Time.deltaTime;
            // With timeToAutoIncrement 1, repeating starts after 1 s of holding. Every further 0.5
            // s the interval then drops by 0.05, from 0.4 to 0.35 at 1.5 s, while it stays above
            // 0.07.
            if (_lastPressTime >= timeToAutoIncrement && !_auto)
            {
                _auto = true;
                StartCoroutine(AutoIncrement());
            }
            else if (_lastPressTime >= timeToAutoIncrement + _iterator && interval > 0.07f)
            {
                _iterator += 0.5f;
                interval -= 0.05f;

                if (interval == 0.07f)
                    _countTime = false;
            }
        }
    }

    public void Increment(bool decrement)
    {
        _decrement = decrement;

        // Both texts must hold integers, or int.Parse throws. The event below fires even when no
        // unit moved.
        int addVal = int.Parse(textToIncrement.text);
        int removeVal = int.Parse(textToDecrement.text);

        if(!decrement)
        {
            if(removeVal > 0)
            {
                removeVal--;
                textToDecrement.text = removeVal.ToString();

                addVal++;
                textToIncrement.text = addVal.ToString();
            }
        }
        else
        {
            if (addVal > 0)
            {
                addVal--;
                textToIncrement.text = addVal.ToString();

                removeVal++;
                textToDecrement.text = removeVal.ToString();
            }
        }

        if (OnIncrement != null)
        {
            OnIncrement();
        }
    }

    IEnumerator AutoIncrement()
    {
        // Release clears _auto, so the loop exits after its current wait without making another
        // move.
        while(_auto)
        {
            Increment(_decrement);
            yield return new WaitForSeconds(interval);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        _countTime = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        _lastPressTime = 0;
        _countTime = false;
        _auto = false;
        interval = _originalInterval;
    }
}
