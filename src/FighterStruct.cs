using System;

/// <summary>
/// A FighterInfo as sent to the opponent, with the sender's GCM id so the opponent can reach it.
/// </summary>
[Serializable]
public class FighterStruct
{
    public UserNetwork user;
    public UserSpirit userSpirit;
    public UserJinRai jinrai1;
    public UserJinRai jinrai2;
    public UserJinRai jinrai3;
    public UserEquipment weapon;
    public UserEquipment shield;
    public string gcmID;

    public FighterStruct(FighterInfo fighter)
    {
        user = fighter.user;
        userSpirit = fighter.userSpirit;
        jinrai1 = fighter.jinrai1;
        jinrai2 = fighter.jinrai2;
        jinrai3 = fighter.jinrai3;
        weapon = fighter.weapon;
        shield = fighter.shield;
        gcmID = RestIO.instance.gcmID;
    }
}
