/*
 * Sets the font size to defaultSize times the smaller of the canvas's x and y local scale, rounded
 * up. For example, 20 with scale (0.8, 0.5) gives ceil(10) = 10. It runs at Start, and later
 * changes need UpdateTextSize.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class TextScaleChanger : MonoBehaviour {

    public RectTransform canvasTransform;
    public Text text;

    public int defaultSize = 1;


    void Start() { UpdateTextSize(); }

    public void UpdateTextSize()
    {
        float ratioX = canvasTransform.localScale.x;
        float ratioY = canvasTransform.localScale.y;
        float ratio = ratioX > ratioY ? ratioY : ratioX;

        text.fontSize = Mathf.CeilToInt(defaultSize * ratio);
    }
}
