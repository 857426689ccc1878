/*
 * Popup that only displays a gift sprite set through SetImage.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUpGift : PopUpInfo
{
    public Image giftImg;

    public void SetImage(Sprite giftImg)
    {
        this.giftImg.sprite = giftImg;
    }
}
