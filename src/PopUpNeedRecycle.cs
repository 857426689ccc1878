using UnityEngine.UI;

/// <summary>
/// Tells how much of a resource the player lacks, which recycling equipment gives.
/// </summary>
public class PopUpNeedRecycle : PopUpInfo
{
    public Text ressourcesTxt;
    public Image currencyImg;

    public void SetMissingRessources(int ressource, Currencies.Currency currency)
    {
        ressourcesTxt.text = ressource.ToSpaceString();
        currencyImg.sprite = GameManager.instance.currencies.GetIcon(currency);
    }
}
