using System;

/// <summary>
/// An article the player holds, and how many.
/// </summary>
[Serializable]
public class ShopItemInventory : BaseC
{
    public int shopItemId;
    public int itemId;
    public int itemCount;
    public ShopItem.ShopItemType type;
}
