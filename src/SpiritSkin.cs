/*
 * Serializable spirit skin entry whose sprite is fetched from the owning spirit by this entry's
 * name.
 */
using UnityEngine;
using System;

[Serializable]
public class SpiritSkin : BaseC
{
    public int spiritId;
    public Rarity rarity;
    public bool canRandom;

    public Sprite Skin
    {
        get
        {
            Sprite sprite = null;

            // Gives null when there is no GameManager; otherwise it looks up the spirit by
            // spiritId and asks it for the skin named name.
            if ( GameManager.instance != null )
            {
                var spirit = GameManager.instance.spirits.GetFromId( spiritId );
                sprite = spirit.GetSkin( name );
            }

            return sprite;
        }
    }
}
