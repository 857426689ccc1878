/*
 * Plain data with no logic of its own, grouping the player's identity, level, stats, resource
 * counts, runes and tutorial progress in one serializable object.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The player's profile as the server sends and stores it.
/// </summary>
[Serializable]
public class ProfilS
{
    public int id;
    public string name;
    public string tokenid;
    public string gameId;
    public string fbId;
    public bool creator;
    public string title;
    public int avatarId;
    /// <summary>
    /// Only xp is stored here; its steps are not serialized, so a level read into this profile
    /// counts with PlayerProfil.LEVELSTEPS.
    /// </summary>
    public PlayerLevelMgr level;
    public StatS stats;
    public int passiveId;
    public int spiritId;
    public int energy;
    public float timeBeforeNextTick;
    public int gems;
    public int battlePoint;
    public int partyTry;
    public int jinraiParchment;
    public int spiritRune;
    public int forgeScrap;
    public int bossRock;
    public int bossChain;
    public List<SpiritRune> runes;
    public PercheminUserSkin perchemin;
    public int totalBattles;
    public int totalWins;
    public bool regenWeapon;
    public bool regenShield;
    public int[] doneTutorials;
}
