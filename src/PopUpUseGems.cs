/*
 * Asks the user to pay gems in place of a missing amount of another currency. SetMissingRessources
 * fills the message, converts the missing amount to gems and may disable confirm; Exchange, run by
 * the confirm button, reports the outcome through OnExhange and destroys the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PopUpUseGems : PopUpInfo
{
    #region UI Callbacks
    public Text gemsCost;
    #endregion UI Callbacks

    /// <summary>
    /// Gem price computed by SetMissingRessources; Exchange compares it with the user's gems.
    /// </summary>
    private int _gemsNeeded;

    public Button confirmButton;

    #region Events
    public delegate void ExchangeHandler(bool success, int gemsCount);
    public event ExchangeHandler OnExhange;
    #endregion Events

    public void SetMissingRessources(int ressource, Currencies.Currency currency)
    {
        message.text = TranslationManager.GetTranslationStatic("Message", "PopUpGems");
        message.text = message.text.Replace("%ressource%", "<b>" + ressource.ToSpaceString() + "</b>");
        string str = TranslationManager.GetTranslationStatic(currency.ToSpaceString(), "Currency");
        message.text = message.text.Replace("%currency%", "<b>" + str + "</b>");

        _gemsNeeded = GameManager.instance.currencies.Convert(ressource, currency, Currencies.Currency.Gems);
        gemsCost.text = _gemsNeeded.ToString();

        // Confirm is disabled only when gems are short and the active scene is named "Phase4";
        // elsewhere the shortfall is handled in Exchange.
        if(GameManager.instance.playerProfil.user.gems - _gemsNeeded < 0)
        {
            if(SceneManager.GetActiveScene().name == "Phase4")
            {
                confirmButton.interactable = false;
            }
        }
    }

    /// <summary>
    /// Called by the confirm button
    /// </summary>
    public void Exchange()
    {
        //if success
        if (GameManager.instance.playerProfil.user.gems - _gemsNeeded >= 0)
        {
            // No gems are deducted here; subscribers receive the amount and act on it.
            if(OnExhange != null)
            {
                OnExhange(true, _gemsNeeded);
            }
            Destroy(gameObject);
        }
        else
        {
            // Check to close the current menu
            if(MenusNavigator.IsPresent() == true)
            {
                // Check if is already in the Shop scene
                if(MenusNavigator.GetCurrentStateStatic() != MenuHolder.Menus.Shop)
                {
                    MenusNavigator.ChangeStateStatic(MenuHolder.Menus.Shop);
                }
                
                ShopManager.RequestGemsTab();
            }

            OnExhange(false, _gemsNeeded);
            Destroy(gameObject);
        }
    }
}
