/*
 * Shows the popup that unlocks one spirit in exchange for that spirit's runes. Display copies the
 * selected item's visuals, lists unmet unlock conditions and shows the rune cost, which
 * GetCurrentSpiritCost derives from how many spirits the user already owns. OnConfirmClick
 * refreshes the player profile, then OnPlayerProfilUpdated checks the rune count against the cost
 * again on the fresh data. With enough runes it deducts them and commits, and OnPlayerProfilSent
 * unlocks the spirit and destroys the popup; otherwise the popup hides and the shop's runes tab
 * opens. The cost is recomputed from the current spirit count at every step rather than stored.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUpSpiritPurchase : PopUpSell
{
    /// <summary>
    /// Item whose spirit is being unlocked; Display sets it and every later callback reads it, so
    /// Display must run before confirming.
    /// </summary>
    public SpiritSelectorItemList spiritItem;

    #region UI Callbacks
    public Image spiritAvatar;
    public Image runeAvatar;
    public Image spiritBackground;
    public Text spiritName;
    public Text conditionText;
    public Button confirmButton;
    public Text spiritCost;
    public Text okMessage;
    #endregion UI Callbacks

    public void Display(SpiritSelectorItemList _SpiritItem)
    {
        spiritItem = _SpiritItem;

        // The title is the translated "Unlock" word followed by the spirit name, joined with a
        // single space.
        title.text = TranslationManager.GetTranslationStatic("Unlock", "Common") + " " + spiritItem.spirit.name;
        spiritAvatar.sprite = spiritItem.spiritAvatar.sprite;
        runeAvatar.sprite = spiritItem.spiritAvatar.sprite;
        spiritBackground.sprite = spiritItem.GetBackgroundSpirit();
        spiritName.text = spiritItem.spiritName.text;

        UpdateConditionsText();

        // Moves the popup to the first position among its siblings in the hierarchy.
        transform.SetAsFirstSibling();
        GameManager gm = GameManager.instance;
        int spiritCount = gm.userSpirits.list.Count;
        int cost = gm.spiritUnlockSteps.GetCurrentSpiritCost(spiritCount);
        int runeCount = gm.playerProfil.GetRunes(spiritItem.spirit.id);

        // Only colors the cost; the confirm button stays enabled here, and the rune check is
        // repeated after the profile refresh.
        if (runeCount < cost)
        {
            spiritCost.color = Color.red;
        }
    }

    void UpdateConditionsText()
    {
        // Starts from empty text and an enabled button; any unmet condition in the loop then
        // disables it.
        conditionText.text = string.Empty; confirmButton.interactable = true;
        int spiritCount = GameManager.instance.userSpirits.list.Count;
        SpiritUnlockSteps.ConditionsDisplayInfo[] conditions =
           GameManager.instance.spiritUnlockSteps.GetConditionsDisplay(spiritCount);
        for (int i = 0; i < conditions.Length; i++)
        {
            // Each unmet condition adds one dark red line, so two unmet conditions out of three
            // give two lines and a disabled button.
            if (!conditions[i].isAchieved)
            {
                conditionText.text += "<color=#990000>";
                confirmButton.interactable = false;
                conditionText.text += conditions[i].conditionString;
                conditionText.text += "</color>\n";
            }
        }

        // Empty text means every condition is met, or there were no conditions at all.
        if (string.IsNullOrEmpty(conditionText.text))
        {
            message.enabled = false;
            confirmButton.interactable = true;
            okMessage.enabled = true;
        }
        else
        {
            message.enabled = true;
            okMessage.enabled = false;
        }

        int cost = GameManager.instance.spiritUnlockSteps.GetCurrentSpiritCost(spiritCount);
        // Concatenating with an empty string turns the int into text, e.g. 3 becomes "3".
        spiritCost.text = string.Empty + cost;
    }

    public void OnConfirmClick()
    {
        if (GameManager.instance == null)
        {
            Debug.LogError("PopUpSpiritPurchase::OnConfirmClick : GameManager is null. Operation aborted.");
            return;
        }

        // Stays disabled while the profile request is pending; in this class only
        // UpdateConditionsText and OnPopUpGemsClose set it back to true.
        confirmButton.interactable = false;
        GameManager.instance.playerProfil.UpdateSO(null, OnPlayerProfilUpdated);        
    }

    private void OnPlayerProfilUpdated(object playerProfil, System.Exception ex, object userState)
    {
        GameManager gm = GameManager.instance;
        if (gm == null)
        {
            Debug.LogError("PopUpSpiritPurchase::OnPlayerProfilUpdated : GameManager is null. Operation aborted.");
            return;
        }

        if (ex == null)
        {
            // get spirit count
            int spiritCount = gm.userSpirits.list.Count;
            int cost = gm.spiritUnlockSteps.GetCurrentSpiritCost(spiritCount);
            int runeCount = gm.playerProfil.GetRunes(spiritItem.spirit.id);

            // Checked again on the refreshed profile, since the rune count may differ from what
            // Display saw.
            if (runeCount >= cost)
            {
                Exchange(true, gm.spiritUnlockSteps.GetCurrentSpiritCost(spiritCount));
                // Runes are deducted by sending a negative count for this spirit's id; e.g. a cost
                // of 3 sends count = -3.
                GameManager.instance.playerProfil.SetRunes(new SpiritRune() { id = spiritItem.spirit.id, count = -cost });
                // Sends the local rune change under the Runes tag; OnPlayerProfilSent handles the
                // reply.
                GameManager.instance.playerProfil.Commit(new object[] { new UpdateTag[] { UpdateTag.Runes }, true },
                    OnPlayerProfilSent);
            }
            else
            {
                // Not enough runes: leave the popup and open the shop, switching menus only when
                // the shop is not already current.
                Hide();
                if (MenusNavigator.GetCurrentStateStatic() != MenuHolder.Menus.Shop)
                {
                    MenusNavigator.ChangeStateStatic(MenuHolder.Menus.Shop);
                }
                StartCoroutine(ShopManager.RequestRunesTab());
            }
        }
        else
        {
            // Only logged; the confirm button stays disabled.
            Debug.Log("PopUpSpiritPurchase::OnPlayerProfilUpdated : Failed to update player profil from data base. Reason = " + ex.Message);
        }
    }

    /// <summary>
    /// Success unlocks the spirit and refreshes the list as a committed rune payment does, but
    /// leaves the popup alive; failure opens the shop with its gems tab requested.
    /// </summary>
    private void OnPopUpGemsExchange(bool success, int _SellingCost, Currencies.Currency currencyType)
    {
        Debug.Log("************Exchange**********");
        if(success)
        {
            spiritItem.UnlockSpirit();
            spiritItem.spiritManager.RefreshSpiritList();
            TutorialManager.TutorialNextStep();
        
        }
        else
        {
            MenusNavigator.ChangeStateAsyncStatic(MenuHolder.Menus.Shop, ShopManager.RequestGemsTab, null);
        }

    }

    private void OnPopUpGemsClose()
    {
        // Lets the user press confirm again once the gems popup has closed.
        confirmButton.interactable = true;
    }

    private void OnPlayerProfilSent(object playerProfil, System.Exception ex, object userState)
    {
        if (GameManager.instance == null)
        {
            Debug.LogError("PopUpSpiritPurchase::OnPlayerProfilSent : GameManager is null. Operation aborted.");
            return;
        }

        if (ex == null)
        {
            spiritItem.UnlockSpirit();
            spiritItem.spiritManager.RefreshSpiritList();
            TutorialManager.TutorialNextStep();
            // The popup is destroyed only after the unlock and list refresh.
            Destroy(gameObject);
        }
        else
        {
            int spiritCount = GameManager.instance.userSpirits.list.Count;

            // Calls Exchange again with the cost negated, e.g. a cost of 3 passes -3, the opposite
            // sign of the call made before the commit.
            Exchange(true, -GameManager.instance.spiritUnlockSteps.GetCurrentSpiritCost(spiritCount));
            Debug.Log("PopUpSpiritPurchase::OnPlayerProfilSent : Failed to sent player profil to data base. Reason = " + ex.Message);
        }
    }
}
