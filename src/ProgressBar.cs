/*
 * Animates two stacked fill images from a previous value to a new one and raises OnFinish when
 * done. Init sets both bars to the last ratio and colours deltaBar by direction. Over time
 * seconds, Update lerps the ratio. On a rise, deltaBar grows ahead of mainBar in upColor; on a
 * fall, mainBar shrinks and uncovers deltaBar in downColor.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ProgressBar : MonoBehaviour
{
    public Image mainBar;
    public Image deltaBar;
    bool _animate;
    bool _increase;
    float _delta;

    public float time;
    float elapsedTime = 0.0f;

    public Color upColor;
    public Color downColor;

    public Text value;

    ProgressValue _progress;

    // cration de l'event
    public event Action OnFinish;

    public void Init(ProgressValue progressValue)
    {
        _progress = progressValue;

        // Equal values count as a fall, so nothing visibly moves.
        if (progressValue.last < progressValue.current)
        {
            _increase = true;
            deltaBar.color = upColor;
        }
        else
        {
            _increase = false;
            deltaBar.color = downColor;
        }


        deltaBar.fillAmount = GetPercent(progressValue.min, progressValue.max, progressValue.last);
        mainBar.fillAmount = deltaBar.fillAmount;

        if (value != null)
        {
            value.text = ((int)(mainBar.fillAmount * 100)).ToString() + "%";
        }

        _animate = true;
    }

    /// <summary>
    /// Maps current onto 0..1 of the range; max must differ from min.
    /// </summary>
    float GetPercent(float min, float max, float current)
    {
        return (current - min) / (max - min);
    }

    void Update()
    {
        if (_animate)
        {
            if (elapsedTime < 1)
            {
                // The frame that passes 1 still fills: Lerp stops at the current ratio.
                elapsedTime += Time.deltaTime / time;
                float currentRatio = GetPercent(_progress.min, _progress.max, _progress.current);
                float lastRatio = GetPercent(_progress.min, _progress.max, _progress.last);
                // With min 0, max 200, last 50 and current 150, the ratios are 0.25 and 0.75. At
                // elapsedTime 0.5, tick is 0.5 and the text reads 50%. The cast truncates, so
                // 0.999 shows 99%.
                float tick = Mathf.Lerp(lastRatio, currentRatio, elapsedTime);


                if (_increase)
                {
                    deltaBar.fillAmount = tick;
                    if (value != null)
                    {
                        value.text = ((int)(deltaBar.fillAmount * 100)).ToString() + "%";
                    }
                }
                else
                {
                    mainBar.fillAmount = tick;
                    if (value != null)
                    {
                        value.text = ((int)(mainBar.fillAmount * 100)).ToString() + "%";
                    }
                }
            }
            else
            {
                // OnFinish fires on the frame after elapsedTime reaches 1.
                elapsedTime = 0.0f;
                _animate = false;

                if (OnFinish != null)
                {
                    OnFinish();
                }
            }
        }
    }
}
