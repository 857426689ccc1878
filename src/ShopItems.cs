/*
 * Shop catalogue of ShopItem entries, linked to an inventory of owned items and to three favorite
 * slots. Lookups filter the catalogue by catalogue id, type or itemId. AddToInventory and
 * RemoveFromInventory change ShopItemsInventory counts keyed by itemId, creating an entry on first
 * gain and dropping it once the count reaches zero. Favorites store catalogue ids in itemFavs;
 * when every slot is full, a new favorite pushes out the last one and raises the event registered
 * through Subscribe.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ShopItems : MultiItemSO {
    public static int spiritInventorySize;
    public static int weaponInventorySize;
    public static int shieldInventorySize;

    public List<ShopItem> list = new List<ShopItem>();

    /// <summary>
    /// Must be set before any inventory method runs; entries in it are matched to catalogue items
    /// by itemId.
    /// </summary>
    public ShopItemsInventory inventory;

    public Equipments WeaponsSO;
    public Equipments ShieldsSO;
    public PassivesBonus PassivesBonusSO;

    /// <summary>
    /// Three favorite slots that hold ShopItem.id values, not itemId; -1 marks an empty slot.
    /// </summary>
    public int[] itemFavs = { -1, -1, -1 };
    /// <summary>
    /// Raised only when AddToFavorite pushes an existing favorite out because every slot is full.
    /// </summary>
    private Action UnFavEvent;

    protected override void RestoreSet(object so) {
        ShopItems obj = (ShopItems)so;
        list = obj.list;
    }

    public override void Add(BaseC item) {
        // The id is the list count before insertion: with items 0, 1 and 2 the next one gets 3,
        // but after one removal the count is 2, so the next one gets 2 again.
        item.id = (list.Count);
        list.Add((ShopItem)item);
    }

    public void AddToInventory(int id) {
        ShopItem item = GetFromId(id);
        AddToInventory(item);
    }

    public void AddToInventory(ShopItem item)
    {
        if (item != null)
        {
            // Null items and items not in this catalogue (by Equals) are ignored.
            if (list.Contains(item))
            {
                // Entries are matched by itemId, so catalogue entries that share an itemId share
                // one owned count.
                ShopItemInventory inventoryItem = inventory.GetFromItemId(item.itemId);
                if (inventoryItem != null)
                {
                    inventoryItem.itemCount++;
                }
                else
                {
                    // A first gain creates the entry with its starting count taken from
                    // item.count, not 1.
                    inventory.AddShopItem(item);
                }
            }
        }
    }

    public void RemoveFromInventory(ShopItem item)
    {
        if (item != null)
        {
            if (list.Contains(item))
            {
                ShopItemInventory inventoryItem = inventory.GetFromItemId(item.itemId);
                if (inventoryItem != null)
                {
                    inventoryItem.itemCount--;
                    // The entry is dropped once its count is zero or below, after which
                    // GetShopItemCount reports 0.
                    if (inventoryItem.itemCount <= 0)
                    {
                        inventory.Remove(inventoryItem);
                    }
                }
            }
        }
    }

    public ShopItem GetFromId(int id) {
        return list.Find(sI => sI.id == id);
    }

    public ShopItem[] GetFromType(ShopItem.ShopItemType type) {
        return list.FindAll(sI => sI.itemType == type).ToArray();
    }

    public ShopItem GetFirstFromType(ShopItem.ShopItemType type) {
        return list.FirstOrDefault(i => i.itemType == type);
    }

    public int GetShopItemCount(ShopItem item)
    {
        ShopItemInventory result = inventory.GetFromItemId(item.itemId);
        return result == null ? 0 : result.itemCount;
    }

    /// <summary>
    /// Matches itemId and type together, unlike GetFromId, which uses the catalogue id.
    /// </summary>
    public ShopItem GetItemFromId(ShopItem.ShopItemType type, int id) {
        return list.Find(sI => sI.itemId == id && sI.itemType == type);
    }

    public UnityEngine.Sprite WinRandomShopItem(int playerLevel) {
        return null;
    }

    public Equipment[] ShopItemsToEquipments(ShopItem[] items)
    {
        return null;
    }

    public Equipment ShopItemToEquipment(ShopItem item)
    {
        return null;
    }

    public override void Remove(BaseC item) {
        list.Remove((ShopItem)item);
    }

    private int[] GetIds()
    {
        int[] result = new int[list.Count];

        for (int i = 0; i < list.Count; i++)
        {
            result[i] = (list[i].id);
        }

        return result;
    }

    /// <summary>
    /// To unsubscribe, pass the same delegate with enable set to false; removing a delegate that
    /// was never added changes nothing.
    /// </summary>
    public void Subscribe(bool enable, Action checkfavMethod)
    {
        if (enable)
            UnFavEvent += checkfavMethod;
        else
            UnFavEvent -= checkfavMethod;
    }

    public bool CheckIsFavorite(ShopItem item)
    {
        return GetFavIndex(item) == -1 ? false : true;
    }

    /// <summary>
    /// Scans every slot, so if an id sits in several slots the last index wins; -1 means it is not
    /// a favorite.
    /// </summary>
    public int GetFavIndex(ShopItem item)
    {
        int result = -1;
        for(int i = 0; i < itemFavs.Length; i++)
        {
            if (item.id == itemFavs[i])
            {
                result = i;
            }
        }

        return result;
    }

    /// <summary>
    /// Fills the first empty slot and returns its index. When all slots are full, it shifts the
    /// slots right, drops the last one, puts the item in slot 0 and returns 0: {5,7,9} plus 4
    /// becomes {4,5,7}. It does not check whether the item is already a favorite.
    /// </summary>
    public int AddToFavorite(ShopItem item)
    {
        int result = -1;
        bool isAssigned = false;
        for (int i = 0; i < itemFavs.Length; i++)
        {
            if(itemFavs[i] == -1 && !isAssigned)
            {
                itemFavs[i] = item.id;
                result = i;
                isAssigned = true;
            }
        }

        if (!isAssigned)
        {
            result = 0;
            List<int> tmpList = itemFavs.ToList();
            tmpList.RemoveAt(tmpList.Count - 1);
            tmpList.Insert(0, item.id);
            // itemFavs is replaced by a new array here, so anyone holding the old array does not
            // see the change.
            itemFavs = tmpList.ToArray();

            UnFavEvent?.Invoke();
        }

        return result;
    }

    /// <summary>
    /// Clears the slot without shifting the others, leaving a -1 gap that the next AddToFavorite
    /// fills first; returns that index, or -1 when the item was not a favorite.
    /// </summary>
    public int RemoveToFavorite(ShopItem item)
    {
        int index = GetFavIndex(item);
        if (index != -1)
        {
            itemFavs[index] = -1;
        }
        return index;
    }

    public List<ShopItem> GetItemList(ShopItem.ShopItemType type)
    {
        return list.FindAll(i => i.itemType == type);
    }

    /// <summary>
    /// Keeps catalogue items of this type whose itemId appears in the inventory.
    /// </summary>
    public List<ShopItem> GetInventoryItemList(ShopItem.ShopItemType type)
    {
        //récupérer les items de type spécifié
        List<ShopItem> items = list.FindAll((i) => i.itemType == type);
        List<ShopItem> newItemList = new List<ShopItem>();
        for(int i = 0; i < items.Count; i++)
        {
            // Only whether an entry exists is checked; its count does not matter here.
            bool exist = inventory.list.Exists(s => s.itemId == items[i].itemId);
            if (exist)
            {
                newItemList.Add(items[i]);
            }
        }
        return newItemList;
    }

    public override byte[] SerializeSet()
    {
        return ObjectSerializer.ObjectToByteArray(list);
    }

    public override void DeserializeSet(byte[] data) {
        list = (List<ShopItem>)ObjectSerializer.ByteArrayToObject(data);
    }
}
