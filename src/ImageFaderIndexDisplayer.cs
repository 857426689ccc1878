/*
 * Shows its toggle object only while the fader's current index equals its own index. ImageFader
 * assigns the index and calls ToggleIndex after each fade.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageFaderIndexDisplayer : MonoBehaviour {

    public GameObject toogle;
    bool _enable;

    [DisplayWithoutEdit, SerializeField]
    int _index;

    public void SetIndex(int i)
    {
        _index = i;
    }

    public void ToggleIndex(int index)
    {
        toogle.SetActive(_index == index);
    }
}
