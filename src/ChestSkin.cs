using System;
using UnityEngine;

/// <summary>
/// The look of a chest; its pictures are under ChestSkin/<name>/.
/// </summary>
[Serializable]
public class ChestSkin : BaseC
{
    public float closerPosY;

    public Sprite Skin
    {
        get { return GetObject<Sprite>("skin"); }
    }

    public Sprite TopChestSprite
    {
        get { return GetObject<Sprite>("top"); }
    }

    public Sprite BotChestSprite
    {
        get { return GetObject<Sprite>("bottom"); }
    }

    public Sprite CloserChestSprite
    {
        get { return GetObject<Sprite>("closer"); }
    }
}
