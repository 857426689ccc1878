using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Xml.Serialization;

// Summary:
// This file is to manage mini-shop.

public class MiniShopManager : MonoBehaviour {

    /// <summary>
    /// Last instance to wake wins; nothing clears this field on destroy, so it can still point at a
    /// destroyed shop.
    /// </summary>
    public static MiniShopManager instance;

    private Animator _shopAnim;

    public ShopItems shopElements;
    public PassivesBonus passiveElements;
    public PlayerProfil playerProfil;

    public ShopComponent equiped;
    public ShopComponent[] favorites;

    //used to store the last equiped component and be sure to reset it when a new is equiped
    public ShopComponent _lastEquipedComponent;

    //used to store the instance
    void Awake()
    {
        instance = this;
    }

    //used to set the gem number
    public Text gemsText;

    //used to set the gold number
    public Text goldText;

    //used to start focus to the equiped
    void Start ()
    {
        //Set the gems texts
        gemsText.text = playerProfil.user.gems.ToString();
        //Set the gold texts
        goldText.text = playerProfil.user.battlePoint.ToString();

        // Only the first Animator among the children is used for the Show and Hide triggers.
        _shopAnim = GetComponentInChildren<Animator>();

        // Runs before the carousel is built, so the favourite slots fill from shop data and not
        // from carousel components.
        SetFavItem();

        //Get all passive items
        List<ShopItem> items = shopElements.list.FindAll(sE => sE.itemType == ShopItem.ShopItemType.PassiveBonus);

        Carousel.instance.Build(items);

        //Select equiped item
        ShopItem item = shopElements.GetItemFromId(ShopItem.ShopItemType.PassiveBonus, playerProfil.user.passiveId);

        //If have an equiped item, set focus
        if(item != null)
        {
            equiped.BuildItem<ShopItem>(item);

            // The carousel index comes from the filtered passive list, so it matches
            // Carousel.components only if Build keeps the list order.
            int id = items.FindIndex(sE => sE.itemId == playerProfil.user.passiveId);

            if(id != -1)
            {
                // Remembered so that a later Equip can tell a re-tap on the equipped item, which
                // unequips, from a new pick.
                _lastEquipedComponent = (ShopComponent)Carousel.instance.components[id].GetCarouselComponent();
            }
        }
        else
        {
            equiped.ResetItem();
            _lastEquipedComponent = null;
        }

    }

    #region SelectItem

    //Select a fav item
    public void SelectFav(int fav)
    {
        if(favorites[fav] != null && favorites[fav].shopItem != null)
        {
            // FindIndex returns -1 when no carousel item has this id, and that -1 goes straight to
            // SelectItem.
            Carousel.instance.SelectItem(Carousel.instance.components.FindIndex(c => c.GetComponent<ShopComponent>().shopItem.id == favorites[fav].shopItem.id));
        }
    }

    //Select the equiped item
    public void SelectEquiped()
    {
        if (equiped != null && equiped.shopItem != null)
        {
            // Searched by id, like SelectFav.
            Carousel.instance.SelectItem(Carousel.instance.components.Find(c => ((ShopComponent)c).shopItem.IsEquals(equiped.shopItem)).GetComponent<CarouselItemController>());
        }
    }

    #endregion

    public void ShowMiniShop()
    {
        _shopAnim.SetTrigger("Show");
    }

    public void HideMiniShop()
    {
        _shopAnim.SetTrigger("Hide");
    }

    // Update is called once per frame
    void Update () {
	
	}

    #region Fav Item

    //Set the favorite items
    public void SetFavItem()
    {
        for(int i = 0; i < favorites.Length; ++i)
        {
            favorites[i].ResetItem();
        }

        for (int i = 0; i < favorites.Length; ++i)
        {
            // A value of -1 marks an empty favourite slot. itemFavs must have at least as many
            // entries as favorites.
            if (shopElements.itemFavs[i] != -1)
            {
                favorites[i].BuildItem<ShopItem>(shopElements.GetFromId(shopElements.itemFavs[i]));
            }
        }
    }

    #endregion


    #region Buy Items

    //Buy an item
    public void Buy(ShopItem item)
    {
        // The check uses <=, so an item costing exactly the whole balance can be bought and leaves
        // it at zero.
        if (item.cost <= playerProfil.user.battlePoint)
        {
            playerProfil.user.battlePoint -= item.cost;
            goldText.text = playerProfil.user.battlePoint.ToString();

            shopElements.AddToInventory(item);

            // The profile and the inventory are saved separately, in this order, with different
            // flags.
            SaveManager.instance.Save(playerProfil, true, null, null);
            SaveManager.instance.Save(shopElements.inventory, false, null, null);
        }

        // Runs even when the purchase was refused, so every carousel item refreshes its buy sprite
        // either way.
        Carousel.instance.components.ForEach(c => c.SendMessage("CheckBuySprite"));
    }

    #endregion

    #region EquipItem

    //Equip a passive item
    public void Equip(ShopComponent item)
    {
        //If it's not the same object, equip
        if (_lastEquipedComponent != item && shopElements.inventory.GetFromItemId(item.shopItem.itemId).itemCount > 0)
        {
            // Only the chosen item's itemId is stored; the previously equipped one just refreshes
            // its sprite.
            playerProfil.user.passiveId = item.shopItem.itemId;
            
            if(_lastEquipedComponent != null)
            {
                _lastEquipedComponent.CheckBuySprite();
            }

            item.CheckBuySprite();

            _lastEquipedComponent = item;
        }
        else//Else, unequip
        {

            // Equipping the current item again, or an item with zero count in the inventory, ends
            // here and clears the passive with -1.
            playerProfil.user.passiveId = -1;
            item.CheckBuySprite();
            _lastEquipedComponent = null;
        }

        //Set the texts and skins
        if(_lastEquipedComponent != null)
        {
            equiped.BuildItem<ShopItem>(_lastEquipedComponent.shopItem);
        }
        else
        {
            equiped.ResetItem();
        }

    }

    #endregion

    void OnDestroy()
    {

    }
}
