/*
 * Inventory of owned shop items. AddShopItem copies a ShopItem's catalogue id, count, itemId, type
 * and name into a new entry, and the list is serialized, deserialized or restored as a whole.
 */
using System.Collections.Generic;

public class ShopItemsInventory : MultiItemSO {
    public List<ShopItemInventory> list = new List<ShopItemInventory>();
    public override byte[] SerializeSet() {
        return ObjectSerializer.ObjectToByteArray(list);
    }

    public override void DeserializeSet(byte[] data) {
        list = (List<ShopItemInventory>)ObjectSerializer.ByteArrayToObject(data);
    }

    protected override void RestoreSet(object so) {
        ShopItemsInventory obj = (ShopItemsInventory)so;
        list = obj.list;
    }

    public override void Add(BaseC item) {
        list.Add((ShopItemInventory)item);
    }

    public void AddShopItem(ShopItem item)
    {
        // The id is the list count: with entries 0 and 1, removing 0 leaves a count of 1, so the
        // next entry also gets id 1.
        var result = new ShopItemInventory() {
            id = list.Count,
            shopItemId = item.id,
            itemCount = item.count,
            itemId = item.itemId,
            type = item.itemType,
            Name = item.Name
        };

        Add(result);
    }

    public override void Remove(BaseC item) {
        list.Remove((ShopItemInventory)item);
    }

    public ShopItemInventory GetFromItemId(int id) {
        // Returns the first entry whose itemId matches, or null.
        return list.Find(i => i.itemId == id);
    }

}
