/*
 * Item whose parameter is a two-element object array holding a Sprite and a string in either
 * order, such as {sprite, "Label"}. Any other shape is ignored.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiItemsSimpleImageText : MultiItemsChild
{
    public Image image;
    public Text text;

    public override void Setup(object parametter)
    {
        if (parametter is object[] && ((object[])parametter).Length == 2)
        {
            object[] value = (object[])parametter;

            // Each element is matched by type, so order does not matter. Two strings would leave
            // the second one in the text.
            for (int i = 0; i < 2; i++)
            {
                if (value[i] is Sprite)
                {
                    image.sprite = (Sprite)value[i];
                }
                else if (value[i] is string)
                {
                    text.text = (string)value[i];
                }
            }
        }
    }
}
