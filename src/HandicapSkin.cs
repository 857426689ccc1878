/*
 * Skin entry whose icon is looked up on first read and then kept in a private field.
 */
using System;
using UnityEngine;

[Serializable]
public class HandicapSkin : BaseC
{
    Sprite _handicapSprite;

    public string handicapType;

    public Sprite icon
    {
        get
        {
            if (_handicapSprite == null)
            {
                _handicapSprite = GetObject<Sprite>("icon");
            }

            // If the keyed lookup gives null, the HandicapSkin/Default/icon path is tried; a null
            // result is not kept, so both lookups repeat.
            if (_handicapSprite == null)
            {
                _handicapSprite = GetPathObject<Sprite>(typeof(HandicapSkin).Name + "/" + "Default" + "/" + "icon");
            }

            return _handicapSprite;
        }
    }
}
