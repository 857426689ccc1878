/*
 * A user's count of one passive bonus, packed for the server by ConvertForServer.
 */
using UnityEngine;

[System.Serializable]
public class UserPassiveBonus : BaseC
{
    public int passiveBonusId;
    public int count;

    public UserPassiveBonus()
    {

    }

    /// <summary>
    /// Needs GameManager.instance and its player profile for the user id, and tags the result with
    /// UpdateTag.PassiveBonus.
    /// </summary>
    public UserPassiveBonusS ConvertForServer()
    {
        var bonus = new UserPassiveBonusS();
        bonus.id = id;
        bonus.passiveBonusId = passiveBonusId;
        bonus.count = count;
        bonus.userId = GameManager.instance.playerProfil.user.userId;
        bonus.updateTags = UpdateTag.PassiveBonus;
        return bonus;
    }
}
