/*
 * Asks the user to spend several currencies at once, with amounts and currencies paired by index,
 * such as 100 Gold and 5 Gems. SetMissingRessources fills indexed text placeholders, builds one
 * RessourceItem per pair and tints any amount the user lacks in red. Exchange, run by the confirm
 * button, refreshes the profile; OnPlayerProfilUpdated checks again on the fresh data, subtracts
 * every amount locally and commits the matching update tags, and OnPlayerProfilCommited reports
 * success or restores the amounts. Subscribers added with SubscribeExchange get an Exchanged call
 * for each outcome, including a failure call when the popup closes before a successful payment.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PopUpUseMultiRessources : PopUpInfo
{
    /// <summary>
    /// Scene item reused for the first pair and cloned for the rest; the clones share its parent.
    /// </summary>
    public RessourceItem ressourcePref;

    #region UI Callbacks
    public Button confirmButton;
    #endregion UI Callbacks

    private int[] _ressourcesNeeded;
    private Currencies.Currency[] _currency;
    /// <summary>
    /// One flag per pair, filled by CheckCurrencyAvailability and used to color each item's amount.
    /// </summary>
    private bool[] availability;
    /// <summary>
    /// Passed back unchanged in every Exchanged call; SubscribeExchange overwrites it, so the last
    /// subscriber's state is what all subscribers receive.
    /// </summary>
    private object _userState;
    /// <summary>
    /// Set once the commit succeeds, so CanceledExchange stays silent when the popup closes
    /// afterwards.
    /// </summary>
    private bool _successExchange;
    private bool _feedbackPopup;

    /// <summary>
    /// Holds the displayed items in the same order as the arrays, which the coloring loop in
    /// CheckCurrencyAvailability relies on.
    /// </summary>
    private List<RessourceItem> _ressourceList = new List<RessourceItem>();

    #region Events
    public delegate void ExchangeHandler(bool success, int[] ressourceCount, Currencies.Currency[] currencyType, object userState);
    protected event ExchangeHandler Exchanged;
    #endregion Events

    public virtual void SetMissingRessources(int[] ressource, Currencies.Currency[] currency,
        bool feedbackPopup = true)
    {
        // Empty, null or mismatched arrays leave the popup unchanged and register no close
        // callback.
        if (ressource == null || ressource.Length == 0 ||
           currency == null || currency.Length == 0 ||
            ressource.Length != currency.Length)
        {
            return;
        }

        _feedbackPopup = feedbackPopup;

        if (_ressourceList != null && _ressourceList.Count > 0)
        {
            // The first entry is the prefab instance itself, so it is dropped from the list before
            // the loop destroys only the clones.
            _ressourceList.RemoveAt(0);

            for (int i = 0; i < _ressourceList.Count; i++)
            {
                Destroy(_ressourceList[i].gameObject);
            }

            _ressourceList.Clear();
        }

        for (int i = 0; i < ressource.Length; i++)
        {
            // Placeholders carry the pair index, so index 1 replaces "%ressource1%" and
            // "%currency1%"; text replaced on an earlier call no longer holds them.
            title.text = title.text.Replace("%ressource" + i.ToString() + "%", ressource[i].ToSpaceString());
            message.text = message.text.Replace("%ressource" + i.ToString() + "%", ressource[i].ToSpaceString());
            // Keeps references to the caller's arrays; later checks and deductions read them
            // directly.
            _ressourcesNeeded = ressource;

            string str = TranslationManager.GetTranslationStatic(currency[i].ToString(), "Currency");
            title.text = title.text.Replace("%currency" + i.ToString() + "%", str);
            message.text = message.text.Replace("%currency" + i.ToString() + "%", str);
            _currency = currency;

            RessourceItem ressourceItem = null;

            if(i == 0)
            {
                ressourceItem = ressourcePref;
            }
            else
            {
                ressourceItem = Instantiate(ressourcePref);
                ressourceItem.transform.SetParent(ressourcePref.transform.parent);

                // Resets the clone's scale to one and its world position to zero after
                // reparenting.
                ressourceItem.transform.localScale = Vector3.one;
                ressourceItem.transform.position = Vector3.zero;
            }

            ressourceItem.SetRessource(ressource[i], currency[i]);
            _ressourceList.Add(ressourceItem);
        }

        // Cleared before the first check; a currency the switch does not list keeps false and
        // counts as missing.
        availability = new bool[ressource.Length];
        for(int i = 0; i < availability.Length; i++)
        {
            availability[i] = false;
        }
        if (!CheckCurrencyAvailability())
        {
            // Parsed as (single pair && Gems) ? true : false: a lone gems payment stays clickable
            // so Exchange can open the gems tab, and any other shortfall disables confirm. When
            // everything is available the button is left as it was.
            confirmButton.interactable = _currency.Length == 1 &&
                _currency[0] == Currencies.Currency.Gems ? true : false;
        }

        // CanceledExchange runs on close and reports a failure unless the payment went through.
        SetCloseCallBack(CanceledExchange);
    }

    private bool CheckCurrencyAvailability()
    {
        bool result = true;

        // Gold is compared against battlePoint; each other currency uses the field of the same
        // name.
        for (int i = 0; i < _currency.Length; i++)
        {
            switch (_currency[i])
            {
                case Currencies.Currency.Gold:
                    availability[i] = GameManager.instance.playerProfil.user.battlePoint >= _ressourcesNeeded[i];
                    break;

                case Currencies.Currency.Gems:
                    availability[i] = GameManager.instance.playerProfil.user.gems >= _ressourcesNeeded[i];
                    break;

                case Currencies.Currency.Energy:
                    availability[i] = GameManager.instance.playerProfil.user.energy >= _ressourcesNeeded[i];
                    break;

                case Currencies.Currency.JinraiParchment:
                    availability[i] = GameManager.instance.playerProfil.user.jinraiParchment >= _ressourcesNeeded[i];
                    break;

                case Currencies.Currency.SpiritRune:
                    availability[i] = GameManager.instance.playerProfil.user.spiritRune >= _ressourcesNeeded[i];
                    break;

                case Currencies.Currency.ForgeScrap:
                    availability[i] = GameManager.instance.playerProfil.user.forgeScrap >= _ressourcesNeeded[i];
                    break;

                case Currencies.Currency.BossChain:
                    availability[i] = GameManager.instance.playerProfil.user.bossChain >= _ressourcesNeeded[i];
                    break;

                case Currencies.Currency.BossRock:
                    availability[i] = GameManager.instance.playerProfil.user.bossRock >= _ressourcesNeeded[i];
                    break;
            }

            if(!availability[i])
            {
                result = false;
            }
        }

        // White marks an affordable amount, red a missing one.
        for (int i = 0; i < availability.Length; i++)
        {
            _ressourceList[i].textValue.color = availability[i] == true ? Color.white : Color.red;
        }

        return result;
    }

    public void SubscribeExchange(ExchangeHandler method, object userState)
    {
        _userState = userState;
        Exchanged += method;
    }

    public void Exchange()
    {
        // Checks the cached profile first; a shortfall skips the server round trip.
        if (CheckCurrencyAvailability())
        {
            confirmButton.interactable = false;
            // Fetch new data
            GameManager.instance.playerProfil.UpdateSO(null, OnPlayerProfilUpdated);
        }
        else
        {
            // Only a lone gems payment requests the shop's gems tab; in every shortfall
            // subscribers get a failure and the Animator gets the Hide trigger.
            if(_currency.Length == 1 && 
                _currency[0] == Currencies.Currency.Gems)
            {
                ShopManager.RequestGemsTab();
            }
            Exchanged(false, _ressourcesNeeded, _currency, _userState);
            GetComponent<Animator>().SetTrigger("Hide");
        }
    }

    private void OnPlayerProfilUpdated(object obj, System.Exception error, object userState)
    {
        // Checked again on the freshly fetched profile, since balances may have changed since the
        // popup opened.
        if(error == null && CheckCurrencyAvailability())
        {
            // One tag per pair, in array order; a currency listed twice is tagged twice and
            // subtracted twice, e.g. Gold 100 and Gold 50 take 150 battle points.
            List<UpdateTag> requestTag = new List<UpdateTag>();
            for (int i = 0; i < _currency.Length; i++)
            {
                switch (_currency[i])
                {
                    case Currencies.Currency.Gold:
                        requestTag.Add(UpdateTag.BattlePoint);
                        GameManager.instance.playerProfil.user.battlePoint -= _ressourcesNeeded[i];
                        break;

                    case Currencies.Currency.Gems:
                        requestTag.Add(UpdateTag.Gems);
                        GameManager.instance.playerProfil.user.gems -= _ressourcesNeeded[i];
                        break;

                    case Currencies.Currency.Energy:
                        requestTag.Add(UpdateTag.Energy);
                        GameManager.instance.playerProfil.user.energy -= _ressourcesNeeded[i];

                        break;

                    case Currencies.Currency.JinraiParchment:
                        requestTag.Add(UpdateTag.JinraiParchment);
                        GameManager.instance.playerProfil.user.jinraiParchment -= _ressourcesNeeded[i];

                        break;

                    case Currencies.Currency.SpiritRune:
                        requestTag.Add(UpdateTag.SpiritRune);
                        GameManager.instance.playerProfil.user.spiritRune -= _ressourcesNeeded[i];

                        break;

                    case Currencies.Currency.ForgeScrap:
                        requestTag.Add(UpdateTag.ForgeScrap);
                        GameManager.instance.playerProfil.user.forgeScrap -= _ressourcesNeeded[i];

                        break;

                    case Currencies.Currency.BossChain:
                        requestTag.Add(UpdateTag.BossChain);
                        GameManager.instance.playerProfil.user.bossChain -= _ressourcesNeeded[i];

                        break;

                    case Currencies.Currency.BossRock:
                        requestTag.Add(UpdateTag.BossRock);
                        GameManager.instance.playerProfil.user.bossRock -= _ressourcesNeeded[i];

                        break;
                }
            }

            // Pay the ressources
            GameManager.instance.playerProfil.Commit(new object[] {
                requestTag.ToArray()
            }, OnPlayerProfilCommited);
        }
        else
        {
            Exchanged(false, _ressourcesNeeded, _currency, _userState);
            Debug.LogError("PopUpUseRessources:OnPlayerProfilUpdated: Can't update player profil.\n" + (error != null ? error.Message : "not enough ressources"));
            GetComponent<Animator>().SetTrigger("Hide");
        }
    }

    private void OnPlayerProfilCommited(object obj, System.Exception error, object userState)
    {
        if(error == null)
        {
            _successExchange = true;
            if (Exchanged != null)
            {
                Exchanged(true, _ressourcesNeeded, _currency, _userState);
            }

            GetComponent<Animator>().SetTrigger("Hide");
            // The confirmation popup appears only when SetMissingRessources got feedbackPopup
            // true, its default.
            if(_feedbackPopup)
            {
                PopUpManager.Instance.Show(PopUpManager.PopUpType.Information,
                TranslationManager.GetTranslationStatic("PopUpConfirm", "Shop"));
            }
        }
        else
        {
            // Adds back every amount subtracted before the commit, so the local profile returns to
            // the fetched values.
            for (int i = 0; i < _currency.Length; i++)
            {
                switch (_currency[i])
                {
                    case Currencies.Currency.Gold:
                        GameManager.instance.playerProfil.user.battlePoint += _ressourcesNeeded[i];
                        break;

                    case Currencies.Currency.Gems:                        
                        GameManager.instance.playerProfil.user.gems += _ressourcesNeeded[i];
                        break;

                    case Currencies.Currency.Energy:
                        GameManager.instance.playerProfil.user.energy += _ressourcesNeeded[i];

                        break;

                    case Currencies.Currency.JinraiParchment:
                        GameManager.instance.playerProfil.user.jinraiParchment += _ressourcesNeeded[i];

                        break;

                    case Currencies.Currency.SpiritRune:
                        GameManager.instance.playerProfil.user.spiritRune += _ressourcesNeeded[i];

                        break;

                    case Currencies.Currency.ForgeScrap:
                        GameManager.instance.playerProfil.user.forgeScrap += _ressourcesNeeded[i];

                        break;

                    case Currencies.Currency.BossChain:
                        GameManager.instance.playerProfil.user.bossChain += _ressourcesNeeded[i];

                        break;

                    case Currencies.Currency.BossRock:
                        GameManager.instance.playerProfil.user.bossRock += _ressourcesNeeded[i];

                        break;
                }
            }

            Exchanged(false, _ressourcesNeeded, _currency, _userState);
            GetComponent<Animator>().SetTrigger("Hide");
            // The failure popup is shown regardless of feedbackPopup.
            PopUpManager.Instance.Show(PopUpManager.PopUpType.Information,
                TranslationManager.GetTranslationStatic("PopUpFailed", "Shop"));
            Debug.LogError("PopUpUseRessources:OnPlayerProfilCommited: Can't commit spending ressources.\n" + error.Message);
        }
    }

    /// <summary>
    /// Registered as the close callback; after a successful commit it does nothing.
    /// </summary>
    public void CanceledExchange()
    {
        if(!_successExchange)
        {
            Exchanged(false, _ressourcesNeeded, _currency, _userState);
        }
    }
}
