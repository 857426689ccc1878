using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A chest: what it may hold (contents, drawn by their rates) and its look (skinId in ChestSkins).
/// </summary>
[Serializable]
public class Chest : BaseC
{
    public enum ChestItemTypes
    {
        Weapon,
        Shield,
        JinraiParchment,
        SpiritRunes,
        PassiveBonus,
        Spirit,
        JinRai,
        Skin,
        BossRock,
        BossChain
    }

    /// <summary>
    /// How a content's own stats replace a looted equipment's: its main stat only, or all.
    /// </summary>
    public enum EquipmentStatCustomType
    {
        MainStat,
        All
    }

    /// <summary>
    /// A drawn item. value is an Equipment (Weapon, Shield), a SpiritRune, a PassiveBonus, a Spirit,
    /// a JinRai, a SpiritSkin, or the count (JinraiParchment, BossRock, BossChain); null when there
    /// was nothing left to give. extraData, for equipment with its own stats: { (int)
    /// EquipmentStatCustomType, StatModifier }.
    /// </summary>
    public class ChestItem
    {
        public ChestItemTypes type;
        public Rarity rarity;
        public object value;
        public object extraData;
    }

    /// <summary>
    /// A possible content; itemId -1 gives an item of the type at random.
    /// </summary>
    [Serializable]
    public class ChestContent
    {
        public ChestItemTypes type;
        public int itemId = -1;
        public int count = 1;
        public Rarity rarity;
        public float rate = 1f;
        public EquipmentStatCustomType customType;
        public StatModifier customStats;
    }

    public int skinId;
    public List<ChestContent> contents = new List<ChestContent>();

    public ChestSkin Skin
    {
        get { return GameManager.instance.chestSkins.GetFromId(skinId); }
    }

    /// <summary>
    /// Draws one content by its rate; rarityFactor favours the rarer contents and specificFactor
    /// those naming their item.
    /// </summary>
    public ChestItem GetRandomChestItem(float specificFactor = 0f, float rarityFactor = 0f)
    {
        float total = 0f;
        foreach (ChestContent c in contents)
        {
            total += Weight(c, specificFactor, rarityFactor);
        }
        float draw = UnityEngine.Random.Range(0f, total);
        foreach (ChestContent c in contents)
        {
            draw -= Weight(c, specificFactor, rarityFactor);
            if (draw <= 0f)
            {
                return new ChestItem
                {
                    type = c.type,
                    rarity = c.rarity,
                    value = GetValue(c),
                    extraData = c.customStats == null ? null : new object[] { (int)c.customType, c.customStats }
                };
            }
        }
        return new ChestItem();
    }

    private static float Weight(ChestContent c, float specificFactor, float rarityFactor)
    {
        return c.rate * (1f + rarityFactor * (int)c.rarity) * (c.itemId >= 0 ? 1f + specificFactor : 1f);
    }

    private static object GetValue(ChestContent c)
    {
        GameManager gm = GameManager.instance;
        switch (c.type)
        {
            case ChestItemTypes.Weapon:
                return c.itemId >= 0 ? gm.weapons.GetFromId(c.itemId) : gm.weapons.list.GetRandomItem();
            case ChestItemTypes.Shield:
                return c.itemId >= 0 ? gm.shields.GetFromId(c.itemId) : gm.shields.list.GetRandomItem();
            case ChestItemTypes.SpiritRunes:
                Spirit spirit = c.itemId >= 0 ? gm.spirits.GetFromId(c.itemId) : gm.spirits.GetRandomSpirit();
                return spirit == null ? null : new SpiritRune { id = spirit.id, count = c.count };
            case ChestItemTypes.PassiveBonus:
                return c.itemId >= 0 ? gm.passiveBonuses.GetFromId(c.itemId) : gm.passiveBonuses.GetRandomPassive();
            case ChestItemTypes.Spirit:
                return c.itemId >= 0 ? gm.spirits.GetFromId(c.itemId) : gm.spirits.list.FindAll(s => s.isPlayable && gm.userSpirits.GetFromId(s.id) == null).GetRandomItem();
            case ChestItemTypes.JinRai:
                return c.itemId >= 0 ? gm.JinraisItems.GetFromId(c.itemId) : gm.JinraisItems.GetRandomAvailableJinRai();
            case ChestItemTypes.Skin:
                return c.itemId >= 0 ? gm.spiritSkins.GetFromId(c.itemId) : gm.spiritSkins.list.FindAll(s => s.canRandom && !gm.userSpiritSkins.list.Exists(u => u.spiritSkinId == s.id)).GetRandomItem();
            default:
                return c.count;
        }
    }
}
