/// <summary>
/// The passive bonus that each fighter brings to a fight (its profile's passiveId); a bonus is
/// active until it has been executed once.
/// </summary>
public static class FightPassiveBonusManager
{
    /// <summary>
    /// True while a bonus is being shown; the fight waits for it.
    /// </summary>
    public static bool LaunchingBonus;

    private static PassiveBonus[] _bonuses = new PassiveBonus[0];
    private static bool[] _used = new bool[0];

    /// <summary>
    /// Fighter 0 is the player, the others the opponents.
    /// </summary>
    public static void InitAndLaunch(int fighterCount)
    {
        _bonuses = new PassiveBonus[fighterCount];
        _used = new bool[fighterCount];
        for (int i = 0; i < fighterCount; i++)
        {
            UserNetwork user = i == 0 || !GameManager.instance.useNetwork ? GameManager.instance.playerProfil.user : GameMode.GetOpponentInfo(i - 1).user;
            _bonuses[i] = GameManager.instance.passiveBonuses.list.Find(b => b.id == user.passiveId);
        }
    }

    public static bool TypeIsActive(PassiveBonusType type, Player player)
    {
        int i = (int)player;
        return i < _bonuses.Length && _bonuses[i] != null && !_used[i] && _bonuses[i].type == type;
    }

    /// <summary>
    /// True while the player's bonus, whatever its type, has not been executed.
    /// </summary>
    public static bool BonusIsActive(Player player)
    {
        int i = (int)player;
        return i < _bonuses.Length && _bonuses[i] != null && !_used[i];
    }

    /// <summary>
    /// Executes the player's bonus, once: an Antidote cures the handicaps that the adversary raised
    /// on the player.
    /// </summary>
    public static void ExecuteBonus(Player player)
    {
        if (TypeIsActive(PassiveBonusType.Antidote, player) && HandicapMgr.Instance != null)
        {
            HandicapMgr.Instance.CureHandicaps(player.GetAdversary());
        }
        int i = (int)player;
        if (i < _used.Length)
        {
            _used[i] = true;
        }
    }
}
