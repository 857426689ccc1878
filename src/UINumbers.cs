using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a number as digit images (numbers[0] to numbers[9]) under a parent, one child per digit.
/// </summary>
public class UINumbers : MonoBehaviour
{
    public Sprite[] numbers = new Sprite[10];

    public void DisplayNumbers(int number, RectTransform parent)
    {
        foreach (char digit in number.ToString())
        {
            GameObject go = new GameObject("Digit");
            go.AddComponent<RectTransform>();
            go.transform.SetParent(parent, false);
            go.AddComponent<Image>().sprite = numbers[digit - '0'];
        }
    }
}
