using System;

/// <summary>
/// What a fight needs of one fighter: the profile, the spirit, the jinrais of its three slots (one
/// per symbol: Rock, Paper, Scissors) and its equipment.
/// </summary>
[Serializable]
public class FighterInfo
{
    public UserNetwork user;
    public UserSpirit userSpirit;
    public UserJinRai jinrai1;
    public UserJinRai jinrai2;
    public UserJinRai jinrai3;
    public UserEquipment weapon;
    public UserEquipment shield;

    /// <summary>
    /// The jinrais are the player's own (JinraisCodex) with the slot ids; an empty slot gives null.
    /// </summary>
    public FighterInfo(UserNetwork user, UserSpirit userSpirit, int jinraiSlot1, int jinraiSlot2, int jinraiSlot3, UserEquipment weapon, UserEquipment shield)
    {
        this.user = user;
        this.userSpirit = userSpirit;
        jinrai1 = GetUserJinRai(jinraiSlot1);
        jinrai2 = GetUserJinRai(jinraiSlot2);
        jinrai3 = GetUserJinRai(jinraiSlot3);
        this.weapon = weapon;
        this.shield = shield;
    }

    /// <summary>
    /// A fighter received from the network.
    /// </summary>
    public FighterInfo(FighterStruct fighter)
    {
        user = fighter.user;
        userSpirit = fighter.userSpirit;
        jinrai1 = fighter.jinrai1;
        jinrai2 = fighter.jinrai2;
        jinrai3 = fighter.jinrai3;
        weapon = fighter.weapon;
        shield = fighter.shield;
    }

    private static UserJinRai GetUserJinRai(int id)
    {
        return id > 0 ? GameManager.instance.JinraisCodex.list.Find(j => j.id == id) : null;
    }
}
