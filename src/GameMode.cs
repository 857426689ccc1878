using Spine.Unity;

/// <summary>
/// The kind of fight being played, and where its opponents come from: the monsters of the
/// MonstersManager in PVE, the network opponent otherwise.
/// </summary>
public class GameMode
{
    public enum Mode
    {
        Arena,
        BossEvent,
        PVE,
        // The lobby's arena search: the same mode under the name the results screen reads.
        PlayerVsPlayerMatchmaking = Arena
    }

    public static Mode FightMode = Mode.Arena;

    /// <summary>
    /// The opponent at index (a monster in PVE); -1 gives the current opponent.
    /// </summary>
    public static FighterInfo GetOpponentInfo(int index = -1)
    {
        if (FightMode == Mode.PVE)
        {
            return index < 0 ? MonstersManager.instance.GetCurrentMonsterInfo() : MonstersManager.instance.GetMonsterInfo(index);
        }
        return PhotonGameNetwork.instance.OpponentFighterInfo;
    }

    /// <summary>
    /// The skeleton of fighter index (1 and up are the opponents).
    /// </summary>
    public static SkeletonDataAsset GetSkeleton(int index)
    {
        if (FightMode == Mode.PVE)
        {
            return MonstersManager.instance.monstersSkeleton[index - 1];
        }
        return FightSystem.instance.skeletonP2;
    }
}
