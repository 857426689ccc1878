/*
 * Shows one fill value on several images and, when useColor is set, tints them by where that value
 * falls among sorted band caps. GetCategoryAt finds the band and GetCategoryPercent the position
 * inside it. From these, GetCategoryValueAt returns either the band's own value or one
 * interpolated from the previous band, and GetColorAt blends neighbouring band colors. Runs in
 * edit mode too, so Update refreshes the images while editing.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class MultiFillingColorBar : MonoBehaviour
{
    public Image[] fillBars;
    public float[] fillingCap;
    public float[] categoryValues;
    public bool linearCategoryValues;
    public Color[] colorSwaps;
    public bool useColor;

    public GameObject helperPrefab;
    private RectTransform[] _categoryHelpers;
    private float _barWidth;

    [Range(0f, 1f)]
    [SerializeField]
    private float fillAmount;
    public float FillAmount
    {
        get
        {
            return fillAmount;
        }

        set
        {
            fillAmount = value;
            // Clamps into 0..1, so setting 1.3 stores 1 and -0.2 stores 0. The serialized field
            // itself is limited only by its Range attribute.
            if (fillAmount < 0) fillAmount = 0;
            else if (fillAmount > 1) fillAmount = 1;
        }
    }

    public bool displayHelper;

    private void Start()
    {
        // Sorting ascending makes the lowest matching index in GetCategoryAt the band that holds
        // the value, and makes the previous cap the band's lower bound in GetCategoryPercent.
        // categoryValues and colorSwaps are not reordered with it.
        fillingCap = fillingCap.OrderBy(f => f).ToArray();

        for (int i = 0; i < fillBars.Length; i++)
        {
            fillBars[i].fillAmount = fillAmount;
            if (useColor)
            {
                fillBars[i].color = colorSwaps[GetCategoryAt(fillAmount)];
            }
        }
    }

    private void Update()
    {
        for (int i = 0; i < fillBars.Length; i++)
        {
            if (useColor)
            {
                // The color is recomputed every frame from the current fill, so tints follow
                // changes made in the inspector or through FillAmount.
                fillBars[i].color = GetColorAt(fillAmount);
            }

            fillBars[i].fillAmount = fillAmount;
        }
    }

    /// <summary>
    /// Returns the current category value.
    /// </summary>
    public float CategoryValue
    {
        get
        {
            return GetCategoryValueAt(fillAmount);
        }
    }

    /// <summary>
    /// Returns the lowest category value.
    /// </summary>
    public float MinCategoryValue
    {
        get
        {
            return categoryValues.Min();
        }
    }

    /// <summary>
    /// Returns the highest category value.
    /// </summary>
    public float MaxCategoryValue
    {
        get
        {
            return categoryValues.Max();
        }
    }

    public int Category
    {
        get
        {
            return GetCategoryAt(fillAmount);
        }
    }

    /// <summary>
    /// Returns the element at the provided filling amount (percentage from 0 to 1) from the categoryValues array.
    /// </summary>
    /// <param name="fillValue">The filling amount to evaluate the category value</param>
    public float GetCategoryValueAt(float fillValue)
    {
        int category = GetCategoryAt(fillValue);
        // Either a stepped value per band or one that moves smoothly across the band.
        return linearCategoryValues ? GetLinearCategoryValueAt(fillValue, category) : categoryValues[category];
    }

    private float GetLinearCategoryValueAt(float fillValue, int category)
    {
        float val = 0;
        float perc = GetCategoryPercent(fillValue, category);

        if (category == 0)
        {
            // The first band has no previous value, so it runs from its own value to twice that
            // value: with 10 and a percent of 0.5 it gives 15.
            val = (categoryValues[category] * perc) + categoryValues[category];
        }
        else
        {
            // Interpolates from the previous band's value to this band's value: with values 10 and
            // 20 and a percent of 0.25 it gives 12.5.
            val = ((categoryValues[category] - categoryValues[category - 1]) * perc) + categoryValues[category - 1];
        }

        return val;
    }

    public int GetCategoryAt(float fillingValue)
    {
        int index = 0;
        for (int i = fillingCap.Length - 1; i >= 0; i--)
        {
            if (fillingCap[i] >= fillingValue)
            {
                index = i;
            }
        }

        return index;
    }

    /// <summary>
    /// Returns the percent of the current fillValue in the category. Exemple: if the current category is between 0.5 and 0.75 and my fillValue is 0.5625, it should return
    /// 0.25.
    /// </summary>
    private float GetCategoryPercent(float fillValue, int category)
    {
        // The first band starts at 0. If the value is above every cap, the category falls back to
        // 0 and the result exceeds 1, for example 0.9 against a single cap of 0.6 gives 1.5.
        float minCap = category == 0 ? 0 : fillingCap[category - 1];
        return (fillValue - minCap) / (fillingCap[category] - minCap);
    }

    public Color GetColorAt(float fillValue)
    {
        Color color = Color.white;
        int category = GetCategoryAt(fillValue);
        float categoryPercent = GetCategoryPercent(fillValue, category);

        // In the upper half of a band the color blends toward the next band's color, and in the
        // lower half from the previous one. At a percent of 0.75 the result is Lerp(c[k], c[k+1],
        // 0.25). At a band edge both sides give a 50/50 mix, so the tint is continuous, while the
        // first and last bands hold their own color on their outer half.
        if (categoryPercent >= 0.5f)
        {
            if (category == fillingCap.Length - 1)
            {
                color = colorSwaps[category];
            }
            else
            {
                color = Color.Lerp(colorSwaps[category], colorSwaps[category + 1], categoryPercent - 0.5f);
            }
        }
        else
        {
            if (category == 0)
            {
                color = colorSwaps[category];
            }
            else
            {
                color = Color.Lerp(colorSwaps[category - 1], colorSwaps[category], categoryPercent + 0.5f);
            }
        }

        return color;
    }

    /// <summary>
    /// Plain holder that groups a category, its value, the lowest and highest category values and
    /// the fill value into one result.
    /// </summary>
    public struct FillingValues
    {
        public int category;
        public float categoryValue;
        public float minCategoryValue;
        public float maxCategoryValue;
        public float fillingValue;
    }
}
