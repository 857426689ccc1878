/*
 * A Challenge holding a passive bonus type, description and icon, whose translated name and
 * description are fetched with a key built from its id.
 */
using UnityEngine;

[System.Serializable]
public class PassiveBonus : Challenge
{
    public PassiveBonusType type;

    public string description = string.Empty;

    public PassiveBonus()
    {
        challengeType = ChallengeType.PassiveBonus;
        id = 7;
    }

    public Sprite icon { get { return GetObject<Sprite>( "icon" ); } }

    public string GetTranslatedName()
    {
        // The key is "BonusID" plus id, for example "BonusID7" with the constructor's id.
        return TranslationManager.GetTranslationStatic( "Name", "BonusID" + id );
    }

    public string GetTranslatedDescription()
    {
        return TranslationManager.GetTranslationStatic( "Description", "BonusID" + id );
    }
}
