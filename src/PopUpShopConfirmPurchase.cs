using UnityEngine.Purchasing;

/// <summary>
/// Asks the player to confirm a shop purchase; the answer goes to the OnExchange subscribers with
/// the item's cost. The open one is kept in instance so the shop can close it after the purchase.
/// </summary>
public class PopUpShopConfirmPurchase : PopUpSell
{
    public static PopUpShopConfirmPurchase instance;

    private ShopItem _shopItem;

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
    /// Shows the item's name as the title and its description as the message.
    /// </summary>
    public void Display(ShopItem shopItem, Product product, ShopProductListItem item)
    {
        _shopItem = shopItem;
        title.text = item.title.text;
        message.text = shopItem.description;
    }

    public void OnConfirmClick()
    {
        Exchange(true, _shopItem.cost);
    }

    public void OnCancelClick()
    {
        Exchange(false, _shopItem.cost);
        Hide();
    }
}
