using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// An article of the shop: what it gives (itemType, itemId, count) and what it costs (moneyType,
/// cost). Its icon is ShopItem/<name>/icon.
/// </summary>
[Serializable]
public class ShopItem : BaseC
{
    public enum ShopItemType
    {
        None,
        Gems,
        PassiveBonus,
        Skin,
        SpiritRunes
    }

    public enum ShopMoneyType
    {
        None,
        RealMoney,
        Gems,
        BattlePoint,
        Ad
    }

    public ShopItemType itemType;
    public int itemId;
    public int count;
    public ShopMoneyType moneyType;
    public int cost;
    public int requireLevel;
    public string description;
    /// <summary>
    /// How the store sells a RealMoney article.
    /// </summary>
    public ProductType consumptionType;

    /// <summary>
    /// The same article of the catalogue.
    /// </summary>
    public bool IsEquals(ShopItem other)
    {
        return other != null && other.id == id;
    }

    public Sprite ShopIcon
    {
        get { return GetObject<Sprite>("icon"); }
    }
}
