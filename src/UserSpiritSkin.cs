/*
 * A user's spirit skin record; ConvertForServer copies its ids and name and needs
 * GameManager.instance's player profile for the user id.
 */
using UnityEngine;

[System.Serializable]
public class UserSpiritSkin : BaseC
{
    public int spiritSkinId;
    internal UserSpiritSkinS ConvertForServer()
    {
        var skin = new UserSpiritSkinS();
        skin.id = id;
        skin.name = name;
        skin.spiritSkinId = spiritSkinId;
        skin.userId = GameManager.instance.playerProfil.user.userId;
        return skin;
    }
}
