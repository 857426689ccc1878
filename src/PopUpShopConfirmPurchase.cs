using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Asks the player to confirm a shop purchase; on confirm the OnExchange subscribers take the
/// item's cost (or ask the store for a real-money article). A price in gems or battle points is
/// committed, then the article is given. The open one is kept in instance so the shop can close it
/// after the purchase.
/// </summary>
public class PopUpShopConfirmPurchase : PopUpSell
{
    public static PopUpShopConfirmPurchase instance;

    public UnityEngine.UI.Button confirmButton;

    private ShopItem _shopItem;
    private ShopProductListItem _item;

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// Shows the item's name as the title and its description as the message. Confirm is off when
    /// the player has less than the price in gems or battle points.
    /// </summary>
    public void Display(ShopItem shopItem, Product product, ShopProductListItem item)
    {
        _shopItem = shopItem;
        _item = item;
        title.text = item.title.text;
        message.text = shopItem.description;
        UserNetwork user = GameManager.instance.playerProfil.user;
        confirmButton.interactable = shopItem.cost <= (shopItem.moneyType == ShopItem.ShopMoneyType.Gems ? user.gems : shopItem.moneyType == ShopItem.ShopMoneyType.BattlePoint ? user.battlePoint : shopItem.cost);
    }

    public void OnConfirmClick()
    {
        Exchange(true, _shopItem.cost);
        if (_shopItem.moneyType != ShopItem.ShopMoneyType.RealMoney)
        {
            UpdateTag price = _shopItem.moneyType == ShopItem.ShopMoneyType.Gems ? UpdateTag.Gems : UpdateTag.BattlePoint;
            GameManager.instance.playerProfil.Commit(new object[] { new UpdateTag[] { price } }, OnPriceCommited);
        }
    }

    /// <summary>
    /// Gems and runes close the pop-up when their own commit is answered; the others close here.
    /// </summary>
    private void OnPriceCommited(object obj, Exception error, object userState)
    {
        if (error != null)
        {
            Debug.LogError("PopUpShopConfirmPurchase : the price could not be committed.\n" + error.Message);
            Hide();
            return;
        }
        _item.ValidPurchase();
        if (_shopItem.itemType == ShopItem.ShopItemType.PassiveBonus || _shopItem.itemType == ShopItem.ShopItemType.Skin)
        {
            Hide();
        }
    }

    public void OnCancelClick()
    {
        Hide();
    }
}
