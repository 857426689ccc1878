/*
 * Asks the user to spend one amount of one currency. SetMissingRessources fills the text
 * placeholders, the amount and the currency icon, and disables confirm when the user cannot pay,
 * except for gems. Exchange, run by the confirm button, refreshes the profile;
 * OnPlayerProfilUpdated checks again, subtracts the amount locally and commits a single update
 * tag, and OnPlayerProfilCommited reports success through OnExchange or restores the amount and
 * reports failure. Closing the popup before a successful commit also reports failure, through
 * CanceledExchange.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUpUseRessources : PopUpInfo
{
    #region UI Callbacks
    public Text ressourcesTxt;
    public Button confirmButton;
    public Image currencyImg;
    #endregion UI Callbacks

    /// <summary>
    /// Amount to pay; compared with the user's balance, subtracted, then added back if the commit
    /// fails.
    /// </summary>
    private int _ressourcesNeeded;
    private Currencies.Currency _currency;

    /// <summary>
    /// Set when the commit succeeds so that closing the popup afterwards raises no failure.
    /// </summary>
    private bool _successExchange;
    private bool _feedbackPopup;

    #region Events
    public delegate void ExchangeHandler(bool success, int ressourceCount, Currencies.Currency currencyType);
    public event ExchangeHandler OnExchange;
    #endregion Events

    public virtual void SetMissingRessources(int ressource,
        Currencies.Currency currency, bool feedbackPopup = true)
    {
        _feedbackPopup = feedbackPopup;

        // Placeholders are replaced in place, so a second call finds none left in title or
        // message.
        title.text = title.text.Replace("%ressource%", ressource.ToSpaceString());
        message.text = message.text.Replace("%ressource%", ressource.ToSpaceString());
        ressourcesTxt.text = ressource.ToString();
        _ressourcesNeeded = ressource;

        string str = TranslationManager.GetTranslationStatic(currency.ToSpaceString(), "Currency");
        title.text = title.text.Replace("%currency%", str);
        message.text = message.text.Replace("%currency%", str);
        // The icon comes from the currencies table for the chosen currency.
        currencyImg.sprite = GameManager.instance.currencies.GetIcon(currency);
        _currency = currency;

        if (!CheckCurrencyAvailability())
        {
            // Gems stay clickable while short so Exchange can open the shop's gems tab; any other
            // shortfall disables confirm, and the amount turns red in both cases.
            confirmButton.interactable = currency == Currencies.Currency.Gems ? true : false;
            ressourcesTxt.color = Color.red;
        }

        // CanceledExchange runs when the popup closes.
        SetCloseCallBack(CanceledExchange);
    }

    private bool CheckCurrencyAvailability()
    {
        // Starts false, so a currency without a case, such as BossChain or BossRock, always counts
        // as unaffordable.
        bool result = false;
        switch (_currency)
        {
            case Currencies.Currency.Gold:
                // Gold is compared with battlePoint; each other currency uses the field of the
                // same name.
                result = GameManager.instance.playerProfil.user.battlePoint >= _ressourcesNeeded;       
                break;

            case Currencies.Currency.Gems:
                result = GameManager.instance.playerProfil.user.gems >= _ressourcesNeeded;
                break;

            case Currencies.Currency.Energy:
                result = GameManager.instance.playerProfil.user.energy >= _ressourcesNeeded;

                break;

            case Currencies.Currency.JinraiParchment:
                result = GameManager.instance.playerProfil.user.jinraiParchment >= _ressourcesNeeded;

                break;

            case Currencies.Currency.SpiritRune:
                result = GameManager.instance.playerProfil.user.spiritRune >= _ressourcesNeeded;

                break;

            case Currencies.Currency.ForgeScrap:
                result = GameManager.instance.playerProfil.user.forgeScrap >= _ressourcesNeeded;

                break;
        }

        return result;
    }

    /// <summary>
    /// Called by the confirm button
    /// </summary>
    public void Exchange()
    {
        //if success
        if (CheckCurrencyAvailability())
        {
            // Stays disabled during the profile refresh and commit.
            confirmButton.interactable = false;

            // Fetch new data
            GameManager.instance.playerProfil.UpdateSO(null, OnPlayerProfilUpdated);
        }
        else
        {
            // Only gems request the shop's gems tab; every shortfall then reports failure and
            // triggers the Hide animation.
            if(_currency == Currencies.Currency.Gems)
            {
                ShopManager.RequestGemsTab();
            }
            OnExchange(false, _ressourcesNeeded, _currency);
            GetComponent<Animator>().SetTrigger("Hide");
        }
    }

    private void OnPlayerProfilUpdated(object obj, System.Exception error, object userState)
    {
        // Checked again against the freshly fetched balance.
        if(error == null && CheckCurrencyAvailability())
        {
            // None is never committed: a currency without a case fails CheckCurrencyAvailability
            // and takes the else branch.
            UpdateTag requestTag = UpdateTag.None;
            switch (_currency)
            {
                case Currencies.Currency.Gold:
                    requestTag = UpdateTag.BattlePoint;
                    // E.g. 120 battle points paying 50 leaves 70 locally before the commit.
                    GameManager.instance.playerProfil.user.battlePoint -= _ressourcesNeeded;
                    break;

                case Currencies.Currency.Gems:
                    requestTag = UpdateTag.Gems;
                    GameManager.instance.playerProfil.user.gems -= _ressourcesNeeded;
                    break;

                case Currencies.Currency.Energy:
                    requestTag = UpdateTag.Energy;
                    GameManager.instance.playerProfil.user.energy -= _ressourcesNeeded;

                    break;

                case Currencies.Currency.JinraiParchment:
                    requestTag = UpdateTag.JinraiParchment;
                    GameManager.instance.playerProfil.user.jinraiParchment -= _ressourcesNeeded;

                    break;

                case Currencies.Currency.SpiritRune:
                    requestTag = UpdateTag.SpiritRune;
                    GameManager.instance.playerProfil.user.spiritRune -= _ressourcesNeeded;

                    break;

                case Currencies.Currency.ForgeScrap:
                    requestTag = UpdateTag.ForgeScrap;
                    GameManager.instance.playerProfil.user.forgeScrap -= _ressourcesNeeded;

                    break;
            }

            // Pay the ressources
            GameManager.instance.playerProfil.Commit(new object[] {
                new UpdateTag [] { requestTag }
            }, OnPlayerProfilCommited);
        }
        else
        {
            // Reached on a fetch error or when the fresh balance is too low; nothing has been
            // subtracted yet.
            OnExchange(false, _ressourcesNeeded, _currency);
            Debug.LogError("PopUpUseRessources:OnPlayerProfilUpdated: Can't update player profil.\n" + (error != null ? error.Message : "not enough ressources"));
            GetComponent<Animator>().SetTrigger("Hide");
        }
    }

    private void OnPlayerProfilCommited(object obj, System.Exception error, object userState)
    {
        if(error == null)
        {
            
            _successExchange = true;
            if (OnExchange != null)
            {
                OnExchange(true, _ressourcesNeeded, _currency);
            }

            GetComponent<Animator>().SetTrigger("Hide");
            // The confirmation popup shows only when feedbackPopup was true, its default.
            if(_feedbackPopup)
            {
                PopUpManager.Instance.Show(PopUpManager.PopUpType.Information,
                TranslationManager.GetTranslationStatic("PopUpConfirm", "Shop"));
            }
            
        }
        else
        {
            // Adds the amount back, e.g. 70 returns to 120, so the local balance matches the
            // fetched one after a failed commit.
            switch(_currency)
            {
                case Currencies.Currency.Gold:
                    GameManager.instance.playerProfil.user.battlePoint += _ressourcesNeeded;
                    break;

                case Currencies.Currency.Gems:
                    GameManager.instance.playerProfil.user.gems += _ressourcesNeeded;
                    break;

                case Currencies.Currency.Energy:
                    GameManager.instance.playerProfil.user.energy += _ressourcesNeeded;

                    break;

                case Currencies.Currency.JinraiParchment:
                    GameManager.instance.playerProfil.user.jinraiParchment += _ressourcesNeeded;

                    break;

                case Currencies.Currency.SpiritRune:
                    GameManager.instance.playerProfil.user.spiritRune += _ressourcesNeeded;

                    break;

                case Currencies.Currency.ForgeScrap:
                    GameManager.instance.playerProfil.user.forgeScrap += _ressourcesNeeded;

                    break;
            }

            OnExchange(false, _ressourcesNeeded, _currency);
            GetComponent<Animator>().SetTrigger("Hide");
            // The failure popup appears regardless of feedbackPopup.
            PopUpManager.Instance.Show(PopUpManager.PopUpType.Information,
                TranslationManager.GetTranslationStatic("PopUpFailed", "Shop"));
            Debug.LogError("PopUpUseRessources:OnPlayerProfilCommited: Can't commit spending ressources.\n" + error.Message); 
        }
    }

    /// <summary>
    /// After a successful commit closing does nothing; otherwise subscribers get a failure.
    /// </summary>
    public void CanceledExchange()
    {
        if(!_successExchange)
        {
            OnExchange(false, _ressourcesNeeded, _currency);
        }
    }
}
