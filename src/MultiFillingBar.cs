/*
 * Drives stacked fill images in both edit and play mode. Each bar fills up to the shared
 * fillAmount but never past its own cap. The same amount also picks a category, whose value is
 * read from categoryValues at the same index.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class MultiFillingBar : MonoBehaviour
{
    public float[] fillingCap;
    public Image[] fillBars;
    public float[] categoryValues;

    [Range(0.0f, 1.0f)]
    public float fillAmount;

    private void Start()
    {
        for (int i = 0; i < fillBars.Length; i++)
        {
            fillBars[i].fillAmount = fillingCap[i];
        }
    }

    private void Update()
    {
        for (int i = 0; i < fillBars.Length; i++)
        {
            fillBars[i].fillAmount = fillingCap[i] <= fillAmount ? fillingCap[i] : fillAmount;
        }
    }

    public float CategoryValue
    {
        get
        {
            return GetCategoryValueAt(fillAmount);
        }
    }

    public int Category
    {
        get
        {
            return GetCategoryAt(fillAmount);
        }
    }

    public float GetCategoryValueAt(float fillingValue)
    {
        return categoryValues[GetCategoryAt(fillingValue)];
    }

    public int GetCategoryAt(float fillingValue)
    {
        int index = 0;
        // Walks from the last cap down, so the index kept is the lowest one whose cap is at least
        // the value. With caps 0.25, 0.5, 1 and a value of 0.3 it returns 1; if no cap reaches the
        // value it returns 0.
        for (int i = fillingCap.Length - 1; i >= 0; i--)
        {
            if (fillingCap[i] >= fillingValue)
            {
                index = i;
            }
        }

        return index;
    }
}
