/// <summary>
/// A pop-up that sells something and tells its subscribers how the exchange ended and what it
/// cost.
/// </summary>
public class PopUpSell : PopUpInfo
{
    public delegate void ExchangeHandler(bool success, int sellingCost);

    public event ExchangeHandler OnExchange;

    protected void Exchange(bool success, int sellingCost)
    {
        if (OnExchange != null)
        {
            OnExchange(success, sellingCost);
        }
    }
}
