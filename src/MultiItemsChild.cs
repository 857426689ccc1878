/*
 * Base for one generated item. It holds its index, and its virtual SetActive and Setup let
 * subclasses show or hide the item and fill it from one parameter object. The base Setup ignores
 * its parameter.
 */
using UnityEngine;

public class MultiItemsChild : MonoBehaviour {

    /// <summary>
    /// SetActive toggles this object rather than the component's own, so the root that is shown or
    /// hidden can be set separately.
    /// </summary>
    public GameObject parent;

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

    public virtual void SetActive(bool state)
    {
        parent.SetActive(state);
    }

    public virtual void Setup(object parametter)
    {

    }
}
