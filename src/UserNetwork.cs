using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

/// <summary>
/// The client's copy of the player's profile (PlayerProfil.user), filled from and sent back to the
/// server as a ProfilS.
/// </summary>
[Serializable]
public class UserNetwork
{
    public int userId;
    public string userName;
    public string tokenId;
    public string gameId;
    public string fbId;
    public bool creator;
    public string title;
    public int avatarId;
    public PlayerLevelMgr level = new PlayerLevelMgr();
    public StatS stats = new StatS();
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
    public List<SpiritRune> runes = new List<SpiritRune>();
    public PercheminUserSkin perchemin;
    public int totalBattles;
    public int totalWins;
    public bool regenWeapon;
    public bool regenShield;
    public int[] doneTutorials = new int[0];

    /// <summary>
    /// Takes every field of the server's profile; what the server has not set yet keeps a usable
    /// default.
    /// </summary>
    public void SetUser(ProfilS profil)
    {
        userId = profil.id;
        userName = profil.name;
        tokenId = profil.tokenid;
        gameId = profil.gameId;
        fbId = profil.fbId;
        creator = profil.creator;
        title = profil.title;
        avatarId = profil.avatarId;
        level = profil.level ?? new PlayerLevelMgr();
        stats = profil.stats ?? new StatS();
        passiveId = profil.passiveId;
        spiritId = profil.spiritId;
        energy = profil.energy;
        timeBeforeNextTick = profil.timeBeforeNextTick;
        gems = profil.gems;
        battlePoint = profil.battlePoint;
        partyTry = profil.partyTry;
        jinraiParchment = profil.jinraiParchment;
        spiritRune = profil.spiritRune;
        forgeScrap = profil.forgeScrap;
        bossRock = profil.bossRock;
        bossChain = profil.bossChain;
        runes = profil.runes ?? new List<SpiritRune>();
        perchemin = profil.perchemin;
        totalBattles = profil.totalBattles;
        totalWins = profil.totalWins;
        regenWeapon = profil.regenWeapon;
        regenShield = profil.regenShield;
        doneTutorials = profil.doneTutorials ?? new int[0];
    }

    /// <summary>
    /// What "Profil/UpdateProfil" receives: the user id and the ProfilS fields named by the tags
    /// (Level and Xp send the level, Rank the stats, PassiveBonus the passive id; All sends every
    /// field).
    /// </summary>
    public JObject ConvertForServer(UpdateTag[] tags)
    {
        JObject all = JObject.FromObject(new ProfilS
        {
            id = userId,
            name = userName,
            tokenid = tokenId,
            gameId = gameId,
            fbId = fbId,
            creator = creator,
            title = title,
            avatarId = avatarId,
            level = level,
            stats = stats,
            passiveId = passiveId,
            spiritId = spiritId,
            energy = energy,
            timeBeforeNextTick = timeBeforeNextTick,
            gems = gems,
            battlePoint = battlePoint,
            partyTry = partyTry,
            jinraiParchment = jinraiParchment,
            spiritRune = spiritRune,
            forgeScrap = forgeScrap,
            bossRock = bossRock,
            bossChain = bossChain,
            runes = runes,
            perchemin = perchemin,
            totalBattles = totalBattles,
            totalWins = totalWins,
            regenWeapon = regenWeapon,
            regenShield = regenShield,
            doneTutorials = doneTutorials
        });
        if (Array.IndexOf(tags, UpdateTag.All) >= 0)
        {
            return all;
        }
        JObject sent = new JObject { ["id"] = userId };
        foreach (UpdateTag tag in tags)
        {
            string field = tag.ToString();
            switch (tag)
            {
                case UpdateTag.None: continue;
                case UpdateTag.Xp: field = "level"; break;
                case UpdateTag.Rank: field = "stats"; break;
                case UpdateTag.PassiveBonus: field = "passiveId"; break;
                default: field = char.ToLowerInvariant(field[0]) + field.Substring(1); break;
            }
            sent[field] = all[field];
        }
        return sent;
    }

    /// <summary>
    /// Rank points won (win) or lost (not win) against an opponent of the given rank: Elo with a
    /// factor of 32, so equal ranks give 16.
    /// </summary>
    public int RankCalculator(int opponentRank, bool win)
    {
        double expected = 1.0 / (1.0 + Math.Pow(10.0, (opponentRank - stats.Rank) / 400.0));
        return (int)Math.Round(32 * (win ? 1.0 - expected : expected));
    }
}
