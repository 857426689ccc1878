/*
 * Copies a measured size of another RectTransform into a LayoutElement's preferred width, in edit
 * mode too. The source can be the target's width, its height, or the larger or smaller of the two.
 * The copy runs in OnGUI, so it can happen several times per frame.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class LayoutElementSetter : MonoBehaviour {

    public enum ValueType { Width,Height,WidthOrHeight_Max,WidthOrHeight_Min }
    public LayoutElement layoutElement;

    [Space]
    public bool setPreferedWidth;
    public RectTransform pw_targetRectValue;
    public ValueType pw_valueType;

    void OnGUI()
    {
        if(setPreferedWidth)
        { 
            layoutElement.preferredWidth = GetTargetValue(pw_targetRectValue, pw_valueType);
        }
    }

    float GetTargetValue(RectTransform rectTr, ValueType valueType)
    {
        switch (valueType)
        {
            case ValueType.Width:
                return rectTr.rect.width;
            case ValueType.Height:
                return rectTr.rect.height;
            case ValueType.WidthOrHeight_Max:
                // A target of 200x80 gives 200 for Max and 80 for Min.
                return Mathf.Max(rectTr.rect.height, rectTr.rect.width);
            case ValueType.WidthOrHeight_Min:
                return Mathf.Min(rectTr.rect.height, rectTr.rect.width);

        }

        // Reached only by a value outside the four members, such as a cast integer.
        return 0;
    }
}
