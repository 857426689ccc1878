/*
 * Sets the target's local scale to defaultScale multiplied per axis by the canvas's local scale,
 * at Start or when UpdateTransformSize is called. For example, (1,2,1) with canvas (0.5,0.5,1)
 * gives (0.5,1,1).
 */
using UnityEngine;

public class TransformScaleChanger : MonoBehaviour {

    public RectTransform canvasTransform;
    public RectTransform rectTransform;
    public Vector3 defaultScale = Vector3.one;

    void Start() { UpdateTransformSize(); }

    public void UpdateTransformSize()
    {
        rectTransform.localScale = Multiply(defaultScale, canvasTransform.transform.localScale);
    }

    /// <summary>
    /// Component-wise product, the same result as Vector3.Scale.
    /// </summary>
    Vector3 Multiply(Vector3 V1, Vector3 V2)
    {
        Vector3 result;
        result.x = V1.x * V2.x;
        result.y = V1.y * V2.y;
        result.z = V1.z * V2.z;
        return result;
    }
}
