/*
 * Shows or hides the marker image of one life bar slice.
 */
using UnityEngine;
using UnityEngine.UI;

public class LifeBarSlice : MonoBehaviour
{
    [SerializeField]
    private Image toggle;

    [DisplayWithoutEdit]
    [SerializeField]
    private int _index;
    public int Index { get { return _index; } }

    public void EnableSlice(bool state)
    {
        toggle.enabled = state;
    }
}
