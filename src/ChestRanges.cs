/*
 * Picks a chest for the player's current level from GameManager's profile. Each ChestRange covers
 * an inclusive min-to-max span, the first matching range in list order wins, and its chestId is
 * resolved through GameManager's chest collection. Null comes back when no range covers the level.
 */
using System.Collections.Generic;

public class ChestRanges : MultiItemSO
{
    public List<ChestRange> list = new List<ChestRange>();

    public override void Add(BaseC item)
    {
    }

    public override void Remove(BaseC item)
    {
    }

    public Chest GetChestByLevel()
    {
        // contentType is not checked here, so with overlapping ranges 1–10 and 5–20, level 7
        // returns the first one's chest of whatever type.
        ChestRange range = list.Find(c => (c.min <= GameManager.instance.playerProfil.user.level.Level && c.max >= GameManager.instance.playerProfil.user.level.Level));
        if (range != null)
        {
            return GameManager.instance.chests.GetFromId(range.chestId);
        }
        return null;
    }

    public Chest GetWeaponChestByLevel()
    {
        int currentLevel = GameManager.instance.playerProfil.user.level.Level;
        ChestRange range = list.Find(c => (c.min <= currentLevel && c.max >= currentLevel && c.contentType == Chest.ChestItemTypes.Weapon));
        if (range != null)
        {
            return GameManager.instance.chests.GetFromId(range.chestId);
        }
        return null;
    }

    public Chest GetShieldChestByLevel()
    {
        int currentLevel = GameManager.instance.playerProfil.user.level.Level;
        ChestRange range = list.Find(c => (c.min <= currentLevel && c.max >= currentLevel && c.contentType == Chest.ChestItemTypes.Shield));
        if (range != null)
        {
            return GameManager.instance.chests.GetFromId(range.chestId);
        }
        return null;
    }
}
