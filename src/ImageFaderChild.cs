/*
 * Holds one image of an ImageFader and its place in the cycle. The fader assigns the index when it
 * rebuilds its list.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageFaderChild : MonoBehaviour {

    public Image fadedImage;

    [DisplayWithoutEdit, SerializeField]
    int _index;

    public int Index
    {
        get { return _index; }
    }

    public void SetIndex(int i)
    {
        _index = i;
    }
}
