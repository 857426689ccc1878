/*
 * Applies one sorting order or one sorting layer name to every SpriteRenderer in targets; an empty
 * array leaves nothing changed.
 */
using UnityEngine;

public class SortingOrder : MonoBehaviour
{
    public SpriteRenderer[] targets;

    public void ChangeOrder(int order)
    {
        if (this.targets.Length > 0)
        {
            for (int i = 0; i < this.targets.Length; ++i)
                this.targets[i].sortingOrder = order;
        }
    }

    /// <summary>
    /// Only the layer name is set; sorting order values stay unchanged.
    /// </summary>
    public void ChangeOrderAndLayer(string orderLayer)
    {
        if (this.targets.Length > 0)
        {
            for (int i = 0; i < this.targets.Length; ++i)
                this.targets[i].sortingLayerName = orderLayer;
        }
    }
}
