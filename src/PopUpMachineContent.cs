using System;
using System.Collections.Generic;

/// <summary>
/// The gambling machine's pop-up listing what its chest can give: the chest of the player's level,
/// a header row per kind of item, then a row per item of that kind (every item of the kind when
/// the chest names none).
/// </summary>
public class PopUpMachineContent : PopUpScrollable
{
    void Start()
    {
        Chest chest = GameManager.instance.chestRange.GetChestByLevel();
        List<ScrollableObject> rows = new List<ScrollableObject>();
        foreach (Chest.ChestItemTypes type in Enum.GetValues(typeof(Chest.ChestItemTypes)))
        {
            List<Chest.ChestContent> contents = chest == null ? new List<Chest.ChestContent>() : chest.contents.FindAll(c => c.type == type);
            if (contents.Count == 0)
            {
                continue;
            }
            rows.Add(new ScrollableObject { parametters = new object[] { null, TranslationManager.GetTranslationStatic(type.ToString(), "MachineContent") } });
            foreach (Chest.ChestContent content in contents)
            {
                foreach (object value in GetValues(content))
                {
                    rows.Add(new ScrollableObject { parametters = new object[] { new Chest.ChestItem { type = type, rarity = content.rarity, value = value } } });
                }
            }
        }
        LoadScrollabledList(rows, null, null);
    }

    private static IEnumerable<object> GetValues(Chest.ChestContent content)
    {
        GameManager gm = GameManager.instance;
        switch (content.type)
        {
            case Chest.ChestItemTypes.Weapon:
                return content.itemId >= 0 ? new object[] { gm.weapons.GetFromId(content.itemId) } : gm.weapons.list.ToArray();
            case Chest.ChestItemTypes.Shield:
                return content.itemId >= 0 ? new object[] { gm.shields.GetFromId(content.itemId) } : gm.shields.list.ToArray();
            case Chest.ChestItemTypes.PassiveBonus:
                return content.itemId >= 0 ? new object[] { gm.passiveBonuses.GetFromId(content.itemId) } : gm.passiveBonuses.list.ToArray();
            default:
                return new object[] { content.count };
        }
    }
}
