/*
 * Spends one gem through Exchange, or when no gem is left sends the player to the shop's gems tab.
 * If no menu navigator is present, it loads the main menu scene first. SetMissingRessources fills
 * the title and amount text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PopUpGamblingGems : PopUpInfo
{
    /// <summary>
    /// Used as the commit callback for the one-gem spend.
    /// </summary>
    public System.Action<object, Exception, object> OnExhange;

    public Button confirmButton;

    public void SetMissingRessources(int ressource, Currencies.Currency currency)
    {
        title.text = TranslationManager.GetTranslationStatic("Title", "PopUpGamblingGems");
        string ressourceName = TranslationManager.GetTranslationStatic(currency.ToSpaceString(), "Currency");
        // The translated title holds a %resource% token that is replaced with the translated
        // currency name.
        title.text = title.text.Replace("%resource%", ressourceName);
        message.text = ressource.ToSpaceString();
    }

    public void Exchange()
    {
        // Requires at least one gem: a balance of 1 passes and ends at 0, while 0 fails.
        if(GameManager.instance.playerProfil.user.gems - 1 >= 0)
        {
            GameManager.instance.playerProfil.user.gems -= 1;
            GameManager.instance.playerProfil.Commit(new object[] { new UpdateTag[] { UpdateTag.Gems } }, OnExhange, null);

            // The popup is destroyed right after the commit starts, so OnExhange gets the result
            // after it is gone.
            Destroy(gameObject);
        } else
        {
            if(MenusNavigator.IsPresent())
            {
                if(MenusNavigator.GetCurrentStateStatic() != MenuHolder.Menus.Shop)
                {
                    MenusNavigator.ChangeStateStatic(MenuHolder.Menus.Shop);
                }

                ShopManager.RequestGemsTab();
                Destroy(gameObject);
            } else
            {
                // After the scene loads, the menu switches to Shop if needed and then requests the
                // gems tab.
                SmoothSceneLoader.SwitchToScene("Main Menu", delegate (object o) {

                    if (MenusNavigator.GetCurrentStateStatic() != MenuHolder.Menus.Shop)
                    {
                        MenusNavigator.ChangeStateStatic(MenuHolder.Menus.Shop);
                    }
                    ShopManager.RequestGemsTab();


                }
                );
                CanDestroy();
            }
        }
    }
}
