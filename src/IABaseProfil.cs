/// <summary>
/// Builds the fighter that a bot plays.
/// </summary>
public static class IABaseProfil
{
    /// <summary>
    /// A copy of baseInfo (the local player) that, with parameters { spiritId, name } (see
    /// BTProfil.GetProfil), plays that spirit under that name; without parameters the bot mirrors
    /// the player.
    /// </summary>
    public static FighterInfo GenerateBaseProfil(FighterInfo baseInfo, object[] parameters)
    {
        UserNetwork user = baseInfo.user;
        UserSpirit userSpirit = baseInfo.userSpirit;
        if (parameters != null && parameters.Length >= 2)
        {
            userSpirit = new UserSpirit { spiritId = (int)parameters[0] };
            user = new UserNetwork
            {
                userName = (string)parameters[1],
                avatarId = baseInfo.user.avatarId,
                level = baseInfo.user.level,
                // The bot's own copy: the results change the two players' ranks apart.
                stats = new StatS { Rank = baseInfo.user.stats.Rank, Victory = baseInfo.user.stats.Victory, Defeat = baseInfo.user.stats.Defeat,
                                    Rock = baseInfo.user.stats.Rock, Paper = baseInfo.user.stats.Paper, Scissors = baseInfo.user.stats.Scissors },
                spiritId = userSpirit.spiritId
            };
        }

        FighterInfo profil = new FighterInfo(user, userSpirit, 0, 0, 0, baseInfo.weapon, baseInfo.shield);
        profil.jinrai1 = baseInfo.jinrai1;
        profil.jinrai2 = baseInfo.jinrai2;
        profil.jinrai3 = baseInfo.jinrai3;
        return profil;
    }
}
