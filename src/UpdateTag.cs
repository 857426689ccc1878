/// <summary>
/// Names the profile fields that a commit ("Profil/UpdateProfil") sends. All, the default value,
/// sends every field; None sends only the user id.
/// </summary>
public enum UpdateTag
{
    All,
    None,
    BattlePoint,
    BossChain,
    BossRock,
    Energy,
    ForgeScrap,
    Gems,
    JinraiParchment,
    Level,
    PassiveBonus,
    Rank,
    Runes,
    SpiritRune,
    Xp,
    totalBattles,
    totalWins
}
