/*
 * Drives the shop menu. On entry it registers every real-money shop item with the in-app purchase
 * manager and waits for that manager's init callback before building any product rows. Each tab
 * change rebuilds the rows from the catalog, filtered by item type. Store purchases return through
 * OnPurchaseSucess, which maps the product id back to a ShopItem using the same naming rule as
 * registration. GivePurchasedItem then grants gems, runes, a skin chest or passive bonuses and
 * commits the player profile. Passive bonus grants run one at a time through a flag that each
 * server callback releases.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Purchasing;
using UnityEngine.Advertisements;
using System;

public class ShopManager : MenuHolder, IGoogleEvent
{
    [Space(10)]
    public AnimTextValueChange gemsAnim;
    public AnimTextValueChange battlePointAnim;
    public AnimTextValueChange energy;

    /// <summary>
    /// Fetched on every OnEnter; its callbacks are rewired in InitIAP and in the init callbacks.
    /// </summary>
    private InAppPurchaseManager IAP;
    /// <summary>
    /// Set by both init callbacks; until then InitList returns without building anything.
    /// </summary>
    private bool _IsIAPReady;

    public GameObject shopItemPrefab;

    public GameObject shopSkinItemPrefab;

    public GameObject shopRunesItemPrefab;

    public RectTransform productVertical;

    public GridSizeAdaptor productAdaptor;

    public ScrollRect productScrollZone;

    // Tabs
    public ShopItem.ShopItemType defaultTab = ShopItem.ShopItemType.Gems;
    public Color tabNormalColor = Color.white;
    public Color tabPressedColor = Color.white;
    /// <summary>
    /// Indexed by the integer value of ShopItemType, so button i must belong to the tab whose enum
    /// value is i.
    /// </summary>
    public Image[] tabButtons = new Image[4];
    /// <summary>
    /// Read with the same index as tabButtons, so it needs at least as many entries.
    /// </summary>
    public Image[] tabRibbons = new Image[4];
    private ShopItem.ShopItemType _currentShopTab;

    private List<ShopProductListItem> _productList = new List<ShopProductListItem>();

    // last purchased item (ask a server call) in case of network error > gemsAnim.add
    private ShopItem _lastPurchasedItem;

    /// <summary>
    /// Window in seconds handed to ShopAdTimed; 3600 keeps the ad multiplier alive for one hour
    /// after the last ad.
    /// </summary>
    public float maxDelayMultiplicatorAd = 3600;
	
	/// <summary>
	/// Cleared when store init fails, which hides every real-money item from the lists.
	/// </summary>
	public bool showIAP = true;

    /// <summary>
    /// Gate for GivePurchasedBonus: only one bonus request is in flight at a time.
    /// </summary>
    private bool _bonusReady = true;

    // Singleton of ShopManager, just to access to ShopManager.RequestTab in a single line (via EventManager)
    // Except that Awake() of ShopManager != Start()
    private static ShopManager _instance = null;

    /// <summary>
    /// Raised with SkinBuyed and 1 after a user skin is committed.
    /// </summary>
    public event System.Action<GoogleEvents.GoogleEventType, int> checkGoogleEvent;

    protected override void OnEnter()
    {
        RessourcesMgr.SelectResource(RessourcesDisplay.RessourceType.BattlePoint);

        // Set here rather than in Awake, so the static Request methods do nothing until the shop
        // has been entered.
        _instance = this;

        this.IAP = InAppPurchaseManager.GetInstance();

        // The tab is then chosen: Gems when returning from SpiritSelector or EquipmentSelector,
        // otherwise defaultTab.
        this._productList.Clear();
        
        // if we come back from gachaskin selection, dont remove Product list
        if (SceneLoader.GetPreviousSceneName() == "SpiritSelector" || SceneLoader.GetPreviousSceneName() == "EquipmentSelector")
            this._currentShopTab = ShopItem.ShopItemType.Gems;
        else
            this._currentShopTab = defaultTab;
        
        // Readiness is reset before InitIAP, so no list is built until a store callback arrives.
        this._IsIAPReady = false;
        ShopAdTimed.Init(maxDelayMultiplicatorAd);

        this.InitIAP();
    }

    protected override void OnUpdate()
    {
    }

    protected override void OnExit()
    {
        this.ClearShopList();
    }

    private void InitIAP()
    {
        // The loader stays visible until either init callback hides it.
        this.LoaderSetVisibility(true);
        this.IAP.OnInitializedSuccess = OnIAPInitialized;
        this.IAP.OnInitializedFail = OnIAPInitializedFail;
        // Only RealMoney items are registered, each under the id from GetProductName. For example,
        // an item "gems" with count 100 becomes "gems_100".
        for (int key = 0; key < GameManager.instance.shopItems.list.Count; ++key)
        {
            if (GameManager.instance.shopItems.list[key].moneyType == ShopItem.ShopMoneyType.RealMoney)
            {
                string productName = this.GetProductName(GameManager.instance.shopItems.list[key]);
                this.IAP.PushProduct(productName, GameManager.instance.shopItems.list[key].consumptionType);
            }
        }
        this.IAP.ValidProductAndInit();
    }

    /// <summary>
    /// The return value carries no meaning; purchase callbacks are attached only here and in the
    /// failure handler, after the store has answered.
    /// </summary>
    private char OnIAPInitialized()
    {
        this._IsIAPReady = true;
        this.OnChangeShopTab(this._currentShopTab);
        this.IAP.OnPurchaseSuccess = OnPurchaseSucess;
        this.IAP.OnPurchaseFail = OnPurchaseFail;
        this.LoaderSetVisibility(false);
        return '\0';
    }

    /// <summary>
    /// On failure the shop still opens; with showIAP cleared, InitList lists only the
    /// non-real-money items.
    /// </summary>
    private char OnIAPInitializedFail()
    {
        this.showIAP = false;
        this._IsIAPReady = true;
        this.OnChangeShopTab(this._currentShopTab);
        this.IAP.OnPurchaseSuccess = OnPurchaseSucess;
        this.IAP.OnPurchaseFail = OnPurchaseFail;
        this.LoaderSetVisibility(false);
        return '\0';
    }

    private void InitList()
    {
        if (!this._IsIAPReady)
            return;
        // Unhooked so a later init success cannot trigger another list build.
        this.IAP.OnInitializedSuccess = null;
        this.ClearShopList();
        for(int i = 0; i < GameManager.instance.shopItems.list.Count; ++i)
        {
            // Only items of the current tab are shown; the catalog order is kept, except that Ad
            // items are moved below.
            if (GameManager.instance.shopItems.list[i].itemType != this._currentShopTab)
                continue;
            ShopItem item = GameManager.instance.shopItems.list[i];
            
            if (item.moneyType == ShopItem.ShopMoneyType.RealMoney && !showIAP)
                continue;

            ShopProductListItem prefab = null;
            // Skins and spirit runes use their own row prefabs; every other type uses the default
            // row.
            if (GameManager.instance.shopItems.list[i].itemType == ShopItem.ShopItemType.Skin)
                prefab = GameObject.Instantiate(this.shopSkinItemPrefab).GetComponent<ShopProductListItem>();
            else if(GameManager.instance.shopItems.list[i].itemType == ShopItem.ShopItemType.SpiritRunes)
                prefab = GameObject.Instantiate(this.shopRunesItemPrefab).GetComponent<ShopProductListItem>();
            else
                prefab = GameObject.Instantiate(this.shopItemPrefab).GetComponent<ShopProductListItem>();
            prefab.shopItem = item;
            prefab.shopManager = this;
            prefab.transform.SetParent(this.productVertical);
            prefab.transform.localScale = Vector3.one;
            if (prefab.shopItem.moneyType == ShopItem.ShopMoneyType.RealMoney)
            {
                string productID = this.GetProductName(item);
                // The store product is found by the same name used at registration, so the row can
                // show the local price.
                prefab.shopProduct = this.IAP.GetProductByIndependentID(productID);
            }
            else if (prefab.shopItem.moneyType == ShopItem.ShopMoneyType.Ad)
                prefab.transform.SetAsFirstSibling();
            this._productList.Add(prefab);
            prefab.RefreshItem();
        }
        // Forces the adaptor to measure again; OnResize then scrolls the list back to its start.
        this.productAdaptor.isSizeSet = false;
        this.productAdaptor.OnResize = OnProductListResize;
    }

    private void ClearShopList()
    {
        for(int i = 0; i < this._productList.Count; ++i)
        {
            Destroy(this._productList[i].gameObject);
        }
        this._productList.Clear();
    }

    private void OnChangeShopTab(ShopItem.ShopItemType _Tab)
    {
        // None is not a real tab and leaves the current list untouched.
        if (_Tab == ShopItem.ShopItemType.None)
            return;
        this._currentShopTab = _Tab;
        this.InitList();
        this.UpdateTabButton();
    }

    /// <summary>
    /// Maps button names to tabs; any unknown name falls back to the passive bonus tab.
    /// </summary>
    public void OnTabClick(string _TabName)
    {
        switch(_TabName)
        {
            case "Bonus":
                this.OnChangeShopTab(ShopItem.ShopItemType.PassiveBonus);
                break;
            case "Skins":
                this.OnChangeShopTab(ShopItem.ShopItemType.Skin);
                break;
            case "Gems":
                this.OnChangeShopTab(ShopItem.ShopItemType.Gems);
                break;
            case "Runes":
                this.OnChangeShopTab(ShopItem.ShopItemType.SpiritRunes);
                break;
            default:
                this.OnChangeShopTab(ShopItem.ShopItemType.PassiveBonus);
                break;
        }
    }

    private void UpdateTabButton()
    {
        for(int i = 0; i < this.tabButtons.Length; ++i)
        {
            // Highlights the button whose index equals the current tab's enum value; ribbons are
            // hidden on every tab.
            if (i == (int)this._currentShopTab)
                this.tabButtons[i].color = this.tabPressedColor;
            else
                this.tabButtons[i].color = this.tabNormalColor;
            this.tabRibbons[i].enabled = false;
        }
    }

	// in app purchase process
	public void AskForRealMoneyPurchase(Product product)
	{
		// A null product is logged and dropped. Otherwise the purchase goes to the store by
		// definition id, and its result comes back through OnPurchaseSucess or OnPurchaseFail.
		if (product == null) 
		{
			Debug.LogError ("ShopManager::AskForRealMoneyPurchase : Product is null. Impossible to continue purchasing.");
			return;
		}
		IAP.PurchaseProduct(product.definition.id);
	}

	private char OnPurchaseSucess(PurchaseEventArgs e)
	{
		ShopItem purchasedItem = null;
		// Linear search using the same naming rule as registration; if two items produce the same
		// name, the earlier one wins.
		for (int i = 0; i < GameManager.instance.shopItems.list.Count; ++i) 
		{
			string productName = this.GetProductName (GameManager.instance.shopItems.list [i]);
			if (e.purchasedProduct.definition.id == productName) 
			{
				purchasedItem = GameManager.instance.shopItems.list [i];
				// Setting i to the count ends the loop at the first match.
				i = GameManager.instance.shopItems.list.Count;
			}
		}
        // An id that matches no catalog item grants nothing and shows no popup.
        if (purchasedItem != null)
        {
            try
            {
                this.GivePurchasedItem(purchasedItem);
                PopUpManager.Instance.Show(PopUpManager.PopUpType.Information, TranslationManager.GetTranslationStatic("PopUpConfirm", "Shop"), string.Empty, string.Empty, null, null, true);
            }
            catch (Exception)
            {
                throw;
            }
        }
        return '\0';
	}

    // Le not found est un cas normal/valide
    private void OnVerifyPurchase(object obj, Exception error, object userState)
    {
        // Success and NotExistException both grant the item passed as userState; any other error
        // grants nothing.
        if (error == null)
        {
            this.GivePurchasedItem((ShopItem)userState);
            PopUpManager.Instance.Show(PopUpManager.PopUpType.Information, TranslationManager.GetTranslationStatic("PopUpConfirm", "Shop"), string.Empty, string.Empty, null, null, true);
        }
        else if (error is NotExistException)
        {
            this.GivePurchasedItem((ShopItem)userState);
            PopUpManager.Instance.Show(PopUpManager.PopUpType.Information, TranslationManager.GetTranslationStatic("PopUpConfirm", "Shop"), string.Empty, string.Empty, null, null, true);
        }
    }

    private char OnPurchaseFail(Product product, PurchaseFailureReason reason)
    {
        return '\0';
    }
	

    // GivePurchaseItem reçoit un ShopItem
    // Le ShopItem définit le type et l'identifiant de l'item acheté
    // Cette fonction est exécutée à la validation du reçu
    public void GivePurchasedItem(ShopItem purchasedItem)
    {
        // A null item grants nothing, but the purchase sound below still plays.
        if (purchasedItem != null)
        {
            switch (purchasedItem.itemType)
            {
                // Donne le bonus passif acheté au playerProfil
                case ShopItem.ShopItemType.PassiveBonus:
                        // An itemId of -1 marks a pack: one grant runs for every passive bonus in
                        // the catalog, each with the pack's count.
                        if (purchasedItem.itemId == -1)
                        {
                            for (int i = 0; i < GameManager.instance.passiveBonuses.list.Count; i++)
                            {
                                StartCoroutine(GivePurchasedBonus(purchasedItem, GameManager.instance.passiveBonuses.list[i].id));
                            }
                        }
                        else
                        {
                            // Passing -1 makes GivePurchasedBonus use the item's own itemId.
                            StartCoroutine(GivePurchasedBonus(purchasedItem, -1));
                        }
                    break;
                case ShopItem.ShopItemType.Skin:
                    // Skins are not written to the profile here; the chest popup is set up with
                    // the skin's itemId.
                    PopUpChest _chest = PopUpManager.Instance.Show(PopUpManager.PopUpType.Chest, string.Empty, string.Empty, string.Empty, null, null, true) as PopUpChest;
                    _chest.SetupChest(purchasedItem.itemId);
                    break;
                    // Donne la quantité de diamant contenue dans ShopItem.count
                    // Envoyer le playerprofile
                case ShopItem.ShopItemType.Gems:
                    // The local balance and its animation change first; the commit callback closes
                    // the confirm popup once the server accepts.
                    GameManager.instance.playerProfil.user.gems += purchasedItem.count;
                    this.gemsAnim.Add(purchasedItem.count);

                    if (GameManager.instance != null)
                        GameManager.instance.playerProfil.Commit(new object[2] { new UpdateTag[]{UpdateTag.Gems}, true }, new System.Action<object, System.Exception, object>(this.OnPlayerProfilSent), null);
                    break;
                    // Donne le nombre de renes 
                    // l'itemId correspond aux renes donnés, un par element
                    // le count donne le nombre de renes données
                    // Exemple de rune achetable
                    // itemId = 1 // soit rune d'eau (Définit via notre enum)
                    // count = 20 // 20 runes d'eau sont données
                case ShopItem.ShopItemType.SpiritRunes:
                    // itemId picks the rune kind and count gives the amount, as in the example
                    // above.
                    GameManager.instance.playerProfil.SetRunes(new SpiritRune { count = purchasedItem.count, id = purchasedItem.itemId });
                    if (GameManager.instance != null)
                    GameManager.instance.playerProfil.Commit(new object[1] { new UpdateTag[1] { UpdateTag.Runes } }, new System.Action<object, System.Exception, object>(this.OnPlayerProfilSent), null);
                    break;
                case ShopItem.ShopItemType.None:
                default:
                    Debug.LogError("ShopManager::GivePurchasedItem : User purchased an invalid item.");
                    break;
            }
        }
		// Played for every call, whatever the item type.
		SoundManager.PlayUI(SoundManager.UISounds.PurchaseSound, false, false);
    }

    /// <summary>
    /// On success a new user skin is built from the ShopItem passed as userState, with an id from
    /// GetUnicId, then committed. OnUserSpiritSkinCommited handles the result.
    /// </summary>
    private void OnSpiritSkinsUpdated(object obj, System.Exception error, object userState)
    {
        if (error == null)
        {
            UserSpiritSkin userSkin = new UserSpiritSkin();
            userSkin.id = GameManager.instance.userSpiritSkins.GetUnicId();
            userSkin.name = ((ShopItem)userState).name;
            userSkin.spiritSkinId = ((ShopItem)userState).itemId;
            GameManager.instance.userSpiritSkins.CommitOne(userSkin, this.OnUserSpiritSkinCommited, true);
        }
        else
        {
            Debug.LogError("UserSpiritSkin update error : " + error.Message);
        }
    }

    private void OnUserSpiritSkinCommited(object obj, System.Exception error, object userState)
    {
        if (error == null)
        {
            Debug.Log("UserSpiritSkin updated !");
            // The list is rebuilt so the rows reflect the newly owned skin.
            this.InitList();
            // Google
            if (this.checkGoogleEvent != null)
				this.checkGoogleEvent(GoogleEvents.GoogleEventType.SkinBuyed, 1);
        }
        else
        {
            Debug.LogError("UserSpiritSkin commit error : " + error.Message);
        }
    }

    /// <param name="customId"> if -1 then use original itemId. Else use this one </param>
    private IEnumerator GivePurchasedBonus(ShopItem bonus, int customId = -1)
    {
        // Polls every 0.2 seconds. The first coroutine to resume after the flag turns true takes
        // it, so pack grants reach the server one after another.
        while (!_bonusReady)
            yield return new WaitForSeconds(0.2f);
        _bonusReady = false;
        // customId -1 selects the item's itemId; any other value selects that bonus directly, as
        // in the pack loop.
        PassiveBonus LinkedBonus = GameManager.instance.passiveBonuses.list.Find((PassiveBonus match) => { return match.id == (customId != -1 ? customId : bonus.itemId); });
        UserPassiveBonus NewBonus = new UserPassiveBonus();
        NewBonus.passiveBonusId = LinkedBonus.id;
        NewBonus.name = LinkedBonus.name;
        NewBonus.count = bonus.count;
        // Overwritten by each grant, so a refund always concerns the most recent bonus sent.
        this._lastPurchasedItem = bonus;

        GameManager.instance.userPassiveBonuses.ProvisionBonus(NewBonus, this.OnNewPassiveBonusSent, true);
    }

    private char OnProductListResize()
    {
        // Zero puts the horizontal scroll back at its left edge.
        this.productScrollZone.horizontalNormalizedPosition = 0;
        return '\0'; // Purely for a Func<char> cast (not void)
    }

    private string GetProductName(ShopItem item)
    {
        string productName = item.name;
        // Counts of 0 or 1 add no suffix. For example, "runes" with count 20 gives "runes_20", and
        // "skin" with count 1 gives "skin".
        if (item.count > 1)
            productName += "_" + item.count;
        return productName;
    }
	
	public void RemovePlayerMoney(ShopItem.ShopMoneyType moneyType, int amount)
	{
		// Only Gems and BattlePoint are deducted; any other money type changes nothing. The
		// balance is not checked or committed here.
		if ((int)moneyType == (int)ShopItem.ShopMoneyType.Gems) 
		{
			this.gemsAnim.Remove(amount);
			GameManager.instance.playerProfil.user.gems -= amount;
		}
		else if ((int)moneyType == (int)ShopItem.ShopMoneyType.BattlePoint) 
		{
			this.battlePointAnim.Remove(amount);
			GameManager.instance.playerProfil.user.battlePoint -= amount;
		}
	}
	
	public void Save()
	{
		// Writes both the player profile and the shop inventory.
		SaveManager.instance.Save(GameManager.instance.playerProfil, true, null, null);
		SaveManager.instance.Save(GameManager.instance.shopItemsInventory, true, null, null);
	}

    private void OnPlayerProfilSent(object playerProfil, System.Exception ex, object userState)
    {
        // The confirm popup is closed only when the commit succeeded and the popup still exists.
        if (ex == null && PopUpShopConfirmPurchase.instance != null)
            GameObject.Destroy(PopUpShopConfirmPurchase.instance.gameObject);
    }

    private void OnNewPassiveBonusSent(object playerProfil, System.Exception ex, object userState)
    {
        // Released first so a waiting grant proceeds even when this one failed.
        this._bonusReady = true;

        // On error the price is refunded in its original currency and committed. The bonus count
        // is then taken back from the local entry with matching passiveBonusId. For example, a
        // cost of 50 gems and a count of 3 gives gems +50 and count -3.
        if (ex == null)
            return;
        if (this._lastPurchasedItem == null)
        {
            Debug.LogError("ShopManager::OnNewPassiveBonusSent : Invalid last purchase item.");
            return;
        }
        // recup pb
        if (this._lastPurchasedItem.moneyType == ShopItem.ShopMoneyType.BattlePoint)
        {
            GameManager.instance.playerProfil.user.battlePoint += this._lastPurchasedItem.cost;
            GameManager.instance.playerProfil.Commit(
                new object[] { new UpdateTag[1] { UpdateTag.BattlePoint }, true });
        }
        else if (this._lastPurchasedItem.moneyType == ShopItem.ShopMoneyType.Gems)
        {
            GameManager.instance.playerProfil.user.gems += this._lastPurchasedItem.cost;
            GameManager.instance.playerProfil.Commit(
                new object[] { new UpdateTag[1] { UpdateTag.Gems }, true });
        }

        UserPassiveBonus _NewPassiveBonus = GameManager.instance.userPassiveBonuses.list.Find(
            (UserPassiveBonus match) =>
            {
                return match.passiveBonusId == this._lastPurchasedItem.itemId;
            });
        if (_NewPassiveBonus != null)
            _NewPassiveBonus.count -= this._lastPurchasedItem.count;
        this._lastPurchasedItem = null;
    }

    private void LoaderSetVisibility(bool isVisible)
    {
        // Without a RestIO instance or loader, visibility changes are skipped.
        if (RestIO.instance == null)
            return;
        if (RestIO.instance.loader == null)
            return;
        RestIO.instance.loader.SetActive(isVisible);
    }

    public static void RequestGemsTab(object argument = null)
    {
        // Does nothing until the shop has been entered once.
        if (ShopManager._instance == null)
            return;
        ShopManager._instance.OnTabClick("Gems");
    }

    // If the shop is the first scene when the game is launched, wait for initialization.
    public static IEnumerator RequestRunesTab()
    {
        // Must be run as a coroutine; it polls every 0.1 seconds until OnEnter has set the
        // instance.
        while (ShopManager._instance == null)
            yield return new WaitForSeconds(0.1f);
        ShopManager._instance.OnTabClick("Runes");
    }

    public static void RequestSkinsTab(object argument = null)
    {
        if (ShopManager._instance == null)
            return;
        ShopManager._instance.OnTabClick("Skins");
    }

    public bool CheckEventCompleted(GoogleEvents.GoogleEventType eventType)
    {
        // Only SkinBuyed is reported as completed; every other event type returns false.
        if (eventType == GoogleEvents.GoogleEventType.SkinBuyed)
            return true;
        return false;
    }
}
