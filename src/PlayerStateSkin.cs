/*
 * Supplies buff and debuff sprites for a stat modifier type, falling back to shared default
 * sprites when the type has none.
 */
using UnityEngine;

[System.Serializable]
public class PlayerStateSkin : BaseC
{
    public StatModifier.ModifierType stateType;

    public Sprite Buff
    {
        get
        {
            // For Attack the path is "PlayerStateSkin/Attack/buff"; if that gives null, the
            // Default sprite is used, which may itself be null.
            var sprite = GetPathObject<Sprite>( "PlayerStateSkin/" + stateType.ToString() + "/buff" );
            if ( sprite == null )
            {
                sprite = GetPathObject<Sprite>( "PlayerStateSkin/Default/buff" );
            }

            return sprite;
        }
    }

    public Sprite Debuff
    {
        get
        {
            var sprite = GetPathObject<Sprite>( "PlayerStateSkin/" + stateType.ToString() + "/debuff" );
            if ( sprite == null )
            {
                sprite = GetPathObject<Sprite>( "PlayerStateSkin/Default/debuff" );
            }

            return sprite;
        }
    }
}
