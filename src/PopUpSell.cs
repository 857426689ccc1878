using UnityEngine.UI;

/// <summary>
/// A pop-up that sells something for forge scrap and tells its subscribers how the exchange ended
/// and what it cost.
/// </summary>
public class PopUpSell : PopUpInfo
{
    public delegate void ExchangeHandler(bool success, int sellingCost);

    public event ExchangeHandler OnExchange;

    public Text sellingPrice;

    protected void Exchange(bool success, int sellingCost)
    {
        if (OnExchange != null)
        {
            OnExchange(success, sellingCost);
        }
    }

    /// <summary>
    /// A successful exchange takes its cost in scrap from the player's profile at once, before it is
    /// committed (a negative cost gives it back); notify also tells the subscribers.
    /// </summary>
    public void Exchange(bool success, int sellingCost, bool notify)
    {
        if (success)
        {
            GameManager.instance.playerProfil.ForgeScrap -= sellingCost;
        }
        if (notify)
        {
            Exchange(success, sellingCost);
        }
    }

    public void SetSellingPrice(int price)
    {
        sellingPrice.text = price.ToSpaceString();
    }
}
