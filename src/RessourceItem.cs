using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of a resources list: an amount and the icon of its currency.
/// </summary>
public class RessourceItem : MonoBehaviour
{
    public Text textValue;
    public Image icon;

    public void SetRessource(int count, Currencies.Currency currency)
    {
        textValue.text = count.ToSpaceString();
        icon.sprite = GameManager.instance.currencies.GetIcon(currency);
    }
}
