/*
 * Renders one shop row and handles its click. ShopManager fills shopItem and shopManager, and
 * shopProduct for real-money items, then calls RefreshItem to set the title, icon, description,
 * price and level lock. Clicking an ad row plays a rewarded ad that pays gems by the ShopAdTimed
 * multiplier. Clicking any other row opens a confirm popup whose OnExchange calls
 * OnPurchaseConfirm, which either starts a store purchase or deducts in-game currency. Update
 * redraws ad titles every frame while a multiplier above 1 is active.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.Advertisements;
using System;
using System.Collections;
using System.Text.RegularExpressions;

public class ShopProductListItem : MonoBehaviour
{
    public ShopManager shopManager;

    public ShopItem shopItem;

    /// <summary>
    /// Set only for RealMoney items; RefreshItem refuses such an item when this is null.
    /// </summary>
    public Product shopProduct;

    public Text title;

    public Image productSkin;

    public Text description;

    public Text price;

	public Text currency;

	public Image battlePointIcon;

	public Image gemsIcon;

	public Image addIcon;

    public Image ribbon;

    /// <summary>
    /// True while the title shows the multiplier countdown, so the plain title is restored exactly
    /// once after it expires.
    /// </summary>
    private bool _resetName = false;

    private void Update()
    {
        UpdateAdTitle();
    }

    public virtual void RefreshItem()
    {
        if (this.shopItem == null || (this.shopItem.moneyType == ShopItem.ShopMoneyType.RealMoney && this.shopProduct == null))
        {
            Debug.LogError("ShopProductListItem::RefreshItem : Invalid shop item or shop product, item will not be refresh.");
            return;
        }

        if (this.shopItem.moneyType == ShopItem.ShopMoneyType.None)
        {
            Debug.LogError("ShopProductListItem::RefreshItem : Invalid money type.");
            return;
        }

        // default init
        this.title.text = this.shopItem.name;
        // The GameObject takes the item's name, before any translation below changes the title.
        this.name = this.title.text;
        this.productSkin.sprite = shopItem.ShopIcon;
        this.description.text = this.shopItem.description;
        this.description.color = Color.white;

        // specific init
        if (this.shopItem.itemType == ShopItem.ShopItemType.PassiveBonus)
        {
            // When the bonus exists, its translated name and description replace the catalog text.
            PassiveBonus passiveBonus = GameManager.instance.passiveBonuses.list.Find((PassiveBonus match) => { return match.id == this.shopItem.itemId; });
            
            if (passiveBonus != null)
            {
                this.description.text = passiveBonus.GetTranslatedDescription();
                this.title.text = passiveBonus.GetTranslatedName();
            }
            else
            {
                // Special Name for Passive bonus pack shop item
                if (this.shopItem.name == "Passive Bonus pack")
                {
                    this.title.text = TranslationManager.GetTranslationStatic("Bonus Pack", "BonusPack");
                    this.description.text = TranslationManager.GetTranslationStatic("Description", "BonusPack");
                }
            }
        }
        else if (this.shopItem.itemType == ShopItem.ShopItemType.Gems)
           this.title.text = TranslationManager.GetTranslationStatic("Gems", "Currency");
        else if (this.shopItem.itemType == ShopItem.ShopItemType.SpiritRunes)
             this.title.text = Extension.UppercaseFirst(Regex.Match(this.shopItem.name, "spiritrunes_(\\w+)").Groups[1].Value);

        // Spirit rune titles here are the word after "spiritrunes_" in the item name with its
        // first letter raised, so "spiritrunes_fire" gives "Fire". A positive count is then
        // appended, giving "Fire  x20".
        if (this.shopItem.count > 0)
            this.title.text += "  x" + this.shopItem.count;

        // All price icons start hidden so that at most one is shown for the money type below.
        gemsIcon.gameObject.SetActive(false);
        currency.gameObject.SetActive(false);
        battlePointIcon.gameObject.SetActive(false);
        addIcon.gameObject.SetActive(false);

        if (this.shopItem.moneyType == ShopItem.ShopMoneyType.RealMoney)
        {
            // A store price of zero or less is shown as Free; otherwise the number and its ISO
            // currency code are shown.
            decimal realPrice = this.shopProduct.metadata.localizedPrice;
            if (realPrice <= 0)
                this.price.text = TranslationManager.GetTranslationStatic("Free", "Currency");
            else
            {
				this.price.text = string.Empty + realPrice;
				this.currency.text = this.shopProduct.metadata.isoCurrencyCode;
				currency.gameObject.SetActive (true);
            }
        }
        else if (this.shopItem.moneyType == ShopItem.ShopMoneyType.Ad)
        {
            this.price.text = TranslationManager.GetTranslationStatic("Free", "Currency");
			addIcon.gameObject.SetActive (true);
        }
        else
        {
            // In-game prices use the catalog cost; the icon shows BattlePoint, and gems for any
            // other in-game type.
            int cost = this.shopItem.cost;
            if (cost <= 0)
                this.price.text = TranslationManager.GetTranslationStatic("Free", "Currency");
            else
            {
				this.price.text = string.Empty + cost;

                if (this.shopItem.moneyType == ShopItem.ShopMoneyType.BattlePoint)
					battlePointIcon.gameObject.SetActive(true);
				else
					gemsIcon.gameObject.SetActive(true);
            }
        }

        // display ribbon ?

        ribbon.gameObject.SetActive(false);

        // When the player's level is below the requirement, the description turns into a red
        // notice and the row's button is disabled.
        if (this.shopItem.requireLevel > GameManager.instance.playerProfil.user.level.Level)
        {
            this.description.text = TranslationManager.GetTranslationStatic("Level", "Common") + " " + this.shopItem.requireLevel + " required.";
            this.description.color = Color.red;
            this.GetComponent<Button>().interactable = false;
        }
    }

    public void OnClick()
    {
        if (this.shopItem.moneyType == ShopItem.ShopMoneyType.Ad)
        {
            // Ad rows skip the confirm popup.
            StartCoroutine(ShowRewardedAd());
        }
        else
        {
            PopUpShopConfirmPurchase _PurchasePopUp = PopUpManager.Instance.Show(PopUpManager.PopUpType.ShopConfirmPurchase, string.Empty, string.Empty, string.Empty, null, null, true) as PopUpShopConfirmPurchase;
            _PurchasePopUp.Display(this.shopItem, this.shopProduct, this);
            // The popup reports its confirmation through OnExchange.
            _PurchasePopUp.OnExchange += OnPurchaseConfirm;
        }
    }

	public IEnumerator ShowRewardedAd()
    {
		// Waits a frame at a time until ads are ready before asking for the rewarded placement.
		Advertisement.Initialize ("YOUR_UNITY_ADS_GAME_ID");
		while (!Advertisement.IsReady ()) {
			yield return null;
		}

        if (Advertisement.IsReady("rewardedVideo"))
        {
			ShowOptions options = new ShowOptions {resultCallback = HandleShowResult};
            Advertisement.Show("rewardedVideo", options);
        }
    }

	private void HandleShowResult(ShowResult result)
	{
		switch (result)
		{
		case ShowResult.Finished:
			Debug.Log ("The ad was successfully shown.");
                // The gems are read from the multiplier before it grows. For example, multiplier 3
                // gives +3 gems and then becomes 4, with the window restarted.
                GameManager.instance.playerProfil.user.gems += (int)ShopAdTimed.Multiplicator;
                ShopAdTimed.IncreaseMultiplicator();
                // Committed without a callback, so a server failure here shows nothing to the
                // player.
                GameManager.instance.playerProfil.Commit(new object[1]{ new UpdateTag[1] { UpdateTag.Gems } }, null, null);
			break;
		case ShowResult.Skipped:
			Debug.Log ("The ad was skipped before reaching the end.");
			break;
		case ShowResult.Failed:
			Debug.LogError ("The ad failed to be shown.");
			break;
		}
	}

    private void CommitCallback(object obj, Exception error, object userState)
    {
        // Success adds one gem to the animated counter; an error opens a network error popup with
        // the message.
        if (error == null)
            this.shopManager.gemsAnim.Add(1);
        else
            PopUpManager.Instance.Show(PopUpManager.PopUpType.Information, error.Message, TranslationManager.GetTranslationStatic("Network Error", "PopUpMisc"), string.Empty, null, null, true);
    }

    public void OnPurchaseConfirm(bool success, int sellingPrice)
    {
        // Real money goes through the store; gems or battle points are deducted locally by the
        // popup's selling price.
        if (shopItem.moneyType == ShopItem.ShopMoneyType.RealMoney)
			this.shopManager.AskForRealMoneyPurchase(this.shopProduct);
		else
			this.shopManager.RemovePlayerMoney(shopItem.moneyType, sellingPrice);
    }

    public void ValidPurchase()
    {
        // Grants the item straight away, with no store receipt involved.
        this.shopManager.GivePurchasedItem(this.shopItem);
    }

    private void UpdateAdTitle()
    {
        // For example, name "Gem", count 1, multiplier 3 and 3725 seconds left give "Gems x3 "
        // plus "1h2m5s" in orange. Zero parts are left out.
        if (shopItem.moneyType == ShopItem.ShopMoneyType.Ad && ShopAdTimed.Multiplicator > 1)
        {
            this.title.text = shopItem.name + "s";
            this.title.text += " x" + this.shopItem.count * (int)ShopAdTimed.Multiplicator + " ";
            TimeSpan t = new TimeSpan(0,0,0,(int)ShopAdTimed.GetRemainingTime());
            this.title.text += "<size=35><color=#EE8823FF>";
            if (t.Days > 0)
                this.title.text += t.Days + "d";
            if (t.Hours > 0)
                this.title.text += t.Hours + "h";
            if (t.Minutes > 0)
                this.title.text += t.Minutes + "m";
            if (t.Seconds > 0)
                this.title.text += t.Seconds + "s";
            this.title.text += "</color></size>";
            _resetName = true;
        }
        else if (shopItem.moneyType == ShopItem.ShopMoneyType.Ad && _resetName)
        {
            // Runs once after the multiplier drops back to 1, restoring "name xcount".
            this.title.text = shopItem.name;
            this.title.text += " x" + this.shopItem.count;
            _resetName = false;
        }
    }
}
