/*
 * Item that sets its text from a string parameter and ignores anything else.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiItemsSimpleText : MultiItemsChild {

    public Text text;

    public override void Setup(object parametter)
    {
        if (parametter is string)
        {
            text.text = (string)parametter;
        }
    }
}
