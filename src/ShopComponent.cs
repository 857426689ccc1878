/*
 * Fills one shop card in a carousel from a ShopItem and drives its favourite, buy/equip and
 * confirmation-popup controls. BuildItem sets the texts and image, then picks the buy sprite. It
 * also reads favourite state from MiniShopManager's shopElements. OnBuyItemClick later dispatches
 * on whichever buy sprite CheckBuySprite chose. Carousel selection events show or hide the shared
 * confirmation popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopComponent : CarouselComponent
{

    CarouselItemController carouselItem;
    public ShopItem shopItem;
    bool isFavorite;

    public Text elementTitle;
    public Text elementDesc;
    public Image elementImage;
    public Text elementMainCarac;
    public Text elementCost;
    public Text elementNumber;
    public Image elementFav;
    public Image elementBuy;

    public Sprite fullFav;
    public Sprite emptyFav;
    public Sprite nAddBuy;
    public Sprite addBuy;
    public Sprite equipBuy;
    public Sprite unequipBuy;


    void Start()
    {
        carouselItem = GetComponent<CarouselItemController>();
        if (carouselItem != null)
        {
            carouselItem.clickEvent += OnShopItemClick;
            carouselItem.selectedEvent += OnShopItemSelected;
            carouselItem.unselectedEvent += OnShopItemUnselected;
        }
    }

    public override void BuildItem<T>(T item)
    {
        // Rebuilding is skipped when the card already shows an item that IsEquals the new one.
        if (shopItem == null || !this.shopItem.IsEquals(item as ShopItem))
        {
            this.shopItem = item as ShopItem; 
            elementTitle.text = shopItem.Name;
            if (elementDesc != null)
            {
                elementDesc.text = shopItem.description;
            }
            elementImage.sprite = shopItem.ShopIcon;
            elementImage.color = Color.white;
            elementCost.text = shopItem.cost.ToString();
            CheckBuySprite();
            isFavorite = MiniShopManager.instance.shopElements.CheckIsFavorite(shopItem);
            if (isFavorite)
            {
                elementFav.sprite = fullFav;
                // CheckFav is registered only for favourites. It passes false to the same call
                // once the item stops being a favourite.
                MiniShopManager.instance.shopElements.Subscribe(true, new System.Action(CheckFav));
            }
            else
            {
                elementFav.sprite = emptyFav;
            }
        }
    }


    public void CheckBuySprite()
    {
        var count = MiniShopManager.instance.shopElements.GetShopItemCount(this.shopItem);
        // An owned item shows unequip when its itemId is the profile's passiveId, otherwise equip.
        // An unowned item is buyable only when cost is strictly below battlePoint. For example,
        // cost 100 with 100 points gives nAddBuy.
        if (count > 0)
        {
            if(shopItem.itemId == MiniShopManager.instance.playerProfil.user.passiveId )
            {
                elementBuy.sprite = unequipBuy;
            }
            else
            {
                elementBuy.sprite = equipBuy;
            }
        }
        else if (shopItem.cost < MiniShopManager.instance.playerProfil.user.battlePoint)
        {          
            elementBuy.sprite = addBuy;         
        }
        else
        {
            elementBuy.sprite = nAddBuy;       
        }
        elementBuy.color = Color.white;
        elementNumber.text = count.ToString();
    }

    public void ResetItem()
    {
        this.shopItem = null;
        elementTitle.text = string.Empty;
        if (elementDesc != null)
        {
            elementDesc.text = string.Empty;
        }
        // The card is hidden by making the image and buy button fully transparent rather than
        // deactivating them.
        elementImage.color = new Color(0, 0, 0, 0);      
        elementMainCarac.text = string.Empty;
        elementCost.text = string.Empty;
        elementNumber.text = string.Empty;
        elementBuy.color = new Color(0, 0, 0, 0);
    }

    public void UnFav()
    {
        elementFav.sprite = emptyFav;
    }

    public void CheckFav()
    {
        isFavorite = MiniShopManager.instance.shopElements.CheckIsFavorite(shopItem);
        if (isFavorite)
        {
            elementFav.sprite = fullFav;
        }
        else
        {
            elementFav.sprite = emptyFav;
            MiniShopManager.instance.shopElements.Subscribe(false, new System.Action(CheckFav));
        }
    }

    public void SwitchFavorite()
    {
        // Only the local flag is flipped here. AddToFavorite and RemoveToFavorite update
        // shopElements, the subscription, the shop's favourite display and the star.
        isFavorite = !isFavorite;
        if (isFavorite)
            AddToFavorite();
        else
            RemoveToFavorite();      
    }


    void AddToFavorite()
    {
        MiniShopManager.instance.shopElements.AddToFavorite(shopItem);
        MiniShopManager.instance.shopElements.Subscribe(true, new System.Action(CheckFav));
        MiniShopManager.instance.SetFavItem();
        elementFav.sprite = fullFav;
        
    }

    void RemoveToFavorite()
    {
        MiniShopManager.instance.shopElements.RemoveToFavorite(shopItem);
        MiniShopManager.instance.shopElements.Subscribe(false, new System.Action(CheckFav));
        MiniShopManager.instance.SetFavItem();
        elementFav.sprite = emptyFav;
    }

    public void OnInfoItemClick()
    {
        transform.GetChild(0).GetComponent<Animator>().SetTrigger("TurnInfo");
    }

    public void OnMainItemClick()
    {
        transform.GetChild(0).GetComponent<Animator>().SetTrigger("TurnMain");
    }

    public void OnBuyItemClick()
    {
        // The action depends on the sprite CheckBuySprite set, so that method must have run for
        // the current item. The nAddBuy sprite does nothing.
        if (elementBuy.sprite == addBuy)   
            MiniShopManager.instance.Buy(shopItem);   
        else if (elementBuy.sprite == equipBuy || elementBuy.sprite == unequipBuy)
            MiniShopManager.instance.Equip(this);
    }


    void OnShopItemClick(CarouselItemController item)
    {
        // Clicking an item that is not yet selected hides the popup while the carousel moves to
        // it.
        if (!item.Selected)
        {
            confirmPopUpHandGo.SetActive(false);
        }
    }

    void OnShopItemSelected(CarouselItemController item)
    {
        if (!Input.GetMouseButton(0))
        {
            // The popup appears confirmPopUpHandTime seconds after selection, through Invoke
            // calling PopConfirmation by name.
            Invoke("PopConfirmation", confirmPopUpHandTime);
        }
    }

    void OnShopItemUnselected(CarouselItemController item)
    {
        confirmPopUpHandGo.SetActive(false);
    }

    void PopConfirmation()
    {
        confirmPopUpHandGo.SetActive(true);
    }

    public override CarouselComponent GetCarouselComponent()
    {
        return this;
    }
}
