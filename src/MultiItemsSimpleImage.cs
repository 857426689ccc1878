/*
 * Item that puts a Sprite parameter on its image and ignores any other parameter.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiItemsSimpleImage : MultiItemsChild
{
    public Image image;

    public override void Setup(object parametter)
    {
        if(parametter is Sprite)
        {
            image.sprite = (Sprite)parametter;
        }
    }
}
