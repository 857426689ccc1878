/*
 * Runs a pay-to-draw prize machine. A click pays the price in battle points, or goes through a
 * gems pop-up when points fall short, then draws a random item from the chest and grants it when
 * loot is set. Payment and granting run as chains of asynchronous profile refreshes and commits,
 * and each callback either continues the chain or refunds the payment and resets. The button
 * sprite doubles as the ready flag. After the reveal, EventImplementation marks the draw ended and
 * the next click closes it.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GiftMachine : MonoBehaviour, IEventCaller, IGoogleEvent
{
    /// <summary>
    /// Raised by AnimateChest with MachineUsed and a count of 1 each time a reveal starts, but only
    /// when something has subscribed.
    /// </summary>
    public event Action<GoogleEvents.GoogleEventType, int> checkGoogleEvent;

    public Animator machineAnimator;

    public Sprite rdyButton;
    public Sprite pushedButton;
    public SpriteRenderer button;
    public SpriteRenderer auraRenderer;
    public Image tresureRenderer;
    public Image runeAvatarRenderer;
    public Text countTxt;
    public RessourcesDisplay moneyDisplay;

    public Button backButton;
    public Button codexButton;

    public SpriteRenderer displayedBall;
    public Sprite uselessBall;
    public Sprite commonBall;
    public Sprite rareBall;
    public Sprite fantasticBall;
    public Sprite legendaryBall;

    /// <summary>
    /// Set by EventImplementation once the reveal has played. While it is true, Update closes the
    /// draw on the next left click, and Reset clears it again.
    /// </summary>
    bool _ended;
    
    public int chestId;
    /// <summary>
    /// Cost of one draw in battle points. It is also the amount handed back to moneyDisplay when a
    /// battle-point draw fails, and the base for the shortfall shown in the gems pop-up.
    /// </summary>
    public int price;
    /// <summary>
    /// When false, the item is only drawn and shown: nothing is added to the player's inventory or
    /// profile, and no server call follows the payment.
    /// </summary>
    public bool loot;

    [HeaderAttribute("Item description")]
    public MachineItemDescription itemDescriptionDetails;
    public GiftMachineDescription itemDescriptionButton;
    /// <summary>
    /// Read only by the failure handlers, to choose between adding one gem back and returning the
    /// battle-point price. OnPlayerCommited and OnPlayerGemsCommited set it to what paid the draw.
    /// </summary>
    private bool _useGems;
    
    /// <summary>
    /// Chest every draw comes from, chosen by SetupChest.
    /// </summary>
    private Chest chest;

    /// <summary>
    /// Item of the current draw. The asynchronous callbacks read it after OnOpenChest has returned,
    /// so it has to stay unchanged while a draw is in progress.
    /// </summary>
    private Chest.ChestItem _lastChestItem;

    /// <summary>
    /// Starts on the ready sprite so the first click is accepted, with the description button
    /// disabled until a reveal ends.
    /// </summary>
    void Start()
    {
        this.itemDescriptionButton.isInteractable = false;
        this.button.sprite = rdyButton;
        SetupChest();
        SoundManager.PlayMusic(SoundManager.MusicSound.Gambling, true, true);
    }

    /// <summary>
    /// While the tutorial asks for a specific chest, the chest with id 10 is used; otherwise the
    /// chest range picks one by level.
    /// </summary>
    public void SetupChest()
    {                        
        if (TutorialManager.TutorialQuestion("NeedSpecificChest"))
        {            
            chest = GameManager.instance.chests.GetFromId(10);
        }
        else
        {
            chest = GameManager.instance.chestRange.GetChestByLevel();
        }
    }

    /// <summary>
    /// Shows the content pop-up and sets the pushed sprite, which makes OnMouseDown ignore clicks
    /// until OnCodexClosed puts the ready sprite back.
    /// </summary>
    public void DisplayChestContent()
    {
        PopUpMachineContent popUp = PopUpManager.Instance.Show(PopUpManager.PopUpType.GameCenterContent, string.Empty, string.Empty,string.Empty, null, null, true) as PopUpMachineContent;

        popUp.SetCloseCallBack(OnCodexClosed);

        this.button.sprite = pushedButton;
    }

    private void OnCodexClosed()
    {
        this.button.sprite = rdyButton;
    }

    /// <summary>
    /// Maps a rarity to its ball sprite; any rarity not listed here gives null.
    /// </summary>
    private Sprite GetRarityBall(Rarity rarity)
    {
        switch (rarity)
        {
            case Rarity.Useless:
                return this.uselessBall;
            case Rarity.Common:
                return this.commonBall;
            case Rarity.Rare:
                return this.rareBall;
            case Rarity.Fantastic:
                return this.fantasticBall;
            case Rarity.Legendary:
                return this.legendaryBall;
        }

        return null;
    }

    /// <summary>
    /// Draws an item once payment has been committed and dispatches on its type. Each handled type
    /// sets the aura color and ball sprite, fills the description, and ends in AnimateChest. That
    /// call comes at once for weapons, for shields and whenever loot is off; otherwise it comes
    /// from the success callback at the end of that type's server chain.
    /// </summary>
    private void OnOpenChest()
    {
        Chest.ChestItem item = chest.GetRandomChestItem();
        _lastChestItem = item;                
        // The retry budget equals the number of known weapons; with an empty weapon list no retry
        // happens.
        int maxTry = GameManager.instance.weapons.list.Count;        
        while (maxTry > 0 && item.value == null)
        {                        
            // Retries pass 0 and the player's level divided by 50 instead of the first call's
            // defaults; level 25, for example, gives 0.5.
            item = chest.GetRandomChestItem(0, GameManager.instance.playerProfil.user.level.Level / 50f);
            maxTry--;
        }
        _lastChestItem = item;
       
        // The budget is spent and there is still no item, so whichever currency paid is refunded,
        // as chosen by _useGems, and the machine is reset for another try.
        if (maxTry == 0 && item.value == null)
        {
            Debug.LogError("No chest item finded... Chest ID : " + chest.id);
            if (_useGems)
            {
                GameManager.instance.playerProfil.user.gems++;
            }
            else
            {
                moneyDisplay.Provision(price);
            }

            Reset();
            return;
        }

        if (item.value == null)
        {
            Debug.LogError("Nothing in the chest !!!! :(");
            return;
        }

        // Clears what the previous draw left behind. Only the rune case turns the avatar back on,
        // and only the parchment, rune and passive bonus cases write a count.
        this.runeAvatarRenderer.enabled = false;
        this.countTxt.text = string.Empty;

        switch (item.type)
        {
            case Chest.ChestItemTypes.Weapon:
                UserEquipment userWeapon = null;

                if (this.loot)
                {
                    // Loot returns the inventory entry added for this draw, or null; the stat
                    // overrides below only touch a non-null entry.
                    userWeapon = GameManager.instance.userWeapons.Loot((Equipment)item.value, item.rarity);
                }

                // When present, extraData is an object array holding an EquipmentStatCustomType as
                // an int at index 0 and a StatModifier at index 1.
                if (userWeapon != null && item.extraData != null)
                {
                    Chest.EquipmentStatCustomType type = (Chest.EquipmentStatCustomType)(int)((object[])item.extraData)[0];
                    StatModifier statModifier = (StatModifier)((object[])item.extraData)[1];
                    switch (type)
                    {
                        // MainStat copies only the attack modifier onto the looted weapon, while
                        // All replaces its whole modifier.
                        case Chest.EquipmentStatCustomType.MainStat:
                            userWeapon.statModifier.atkModifier = statModifier.atkModifier;
                            break;
                        case Chest.EquipmentStatCustomType.All:
                            userWeapon.statModifier = statModifier;
                            break;

                    }
                }


                // The rarity is cast to an index into rarityColors, so that list needs an entry at
                // every rarity value.
                this.auraRenderer.color = GameManager.instance.rarityColors.list[(int)item.rarity];
                this.displayedBall.sprite = GetRarityBall(item.rarity);

                this.itemDescriptionDetails.SetEquipmentDescription(item.type, userWeapon, (Equipment)item.value);
                // The lambda captures userWeapon, so the armory request receives the entry looted
                // in this draw.
                this.itemDescriptionButton.Setup(MenuHolder.Menus.Armory, (onLoadedData) =>
                    {
                        EquipmentSelectorManager.RequestEquipment(userWeapon);
                    });
                AnimateChest(((Equipment)item.value).Skin);
                break;
            case Chest.ChestItemTypes.Shield:
                UserEquipment userShield = null;

                if (this.loot)
                {
                    userShield = GameManager.instance.userShields.Loot((Equipment)item.value, item.rarity);
                }

                if (userShield != null && item.extraData != null)
                {
                    Chest.EquipmentStatCustomType type = (Chest.EquipmentStatCustomType)(int)((object[])item.extraData)[0];
                    StatModifier statModifier = (StatModifier)((object[])item.extraData)[1];
                    switch (type)
                    {
                        // For shields, MainStat carries over only the defense modifier.
                        case Chest.EquipmentStatCustomType.MainStat:
                            userShield.statModifier.defModifier = statModifier.defModifier;
                            break;
                        case Chest.EquipmentStatCustomType.All:
                            userShield.statModifier = statModifier;
                            break;
                    }
                }

                this.auraRenderer.color = GameManager.instance.rarityColors.list[(int)item.rarity];
                this.displayedBall.sprite = GetRarityBall(item.rarity);

                this.itemDescriptionDetails.SetEquipmentDescription(item.type, userShield, (Equipment)item.value);
                this.itemDescriptionButton.Setup(MenuHolder.Menus.Armory, (onLoadedData) =>
                {
                    EquipmentSelectorManager.RequestEquipment(userShield);
                });
                AnimateChest(((Equipment)item.value).Skin);
                break;
            case Chest.ChestItemTypes.JinraiParchment:
                this.auraRenderer.color = GameManager.instance.rarityColors.list[(int)item.rarity];
                this.displayedBall.sprite = GetRarityBall(item.rarity);

                this.itemDescriptionDetails.SetDescription(item.type, item.value);
                this.itemDescriptionButton.Setup(MenuHolder.Menus.Tower, (onLoadedData) =>
                    {
                        SpiritSelectorManager.RequestOpenJinraiPanelFirstSpirit();
                    });                
                
                // With loot on, the profile is refreshed first. OnJinraiParchmentUpdated then adds
                // the count and commits, and only a successful commit plays the animation.
                if (this.loot)
                {                    
                    GameManager.instance.playerProfil.UpdateSO(null, OnJinraiParchmentUpdated);
                }
                else
                {
                    Sprite JinraiParcheminSprite = Resources.Load<Sprite>("ShopIcon/JinraiParchment");

                    if (JinraiParcheminSprite != null)
                    {
                        TextureMemoryManager.AddTextureStatic(JinraiParcheminSprite.texture);
                    }
                    
                    AnimateChest(JinraiParcheminSprite);
                }

                // A parchment item's value is its count as an int; a value of 3, for example,
                // shows x3.
                this.countTxt.text = "x" + (int)_lastChestItem.value;                                
                break;
            case Chest.ChestItemTypes.SpiritRunes:
                this.auraRenderer.color = GameManager.instance.rarityColors.list[(int)item.rarity];
                this.displayedBall.sprite = GetRarityBall(item.rarity);

                this.itemDescriptionDetails.SetDescription(item.type, item.value);

                // The avatar is shown only when the rune's id matches a known spirit.
                Spirit spirit = GameManager.instance.spirits.GetFromId(((SpiritRune)item.value).id);
                if (spirit != null)
                {
                    this.runeAvatarRenderer.sprite = spirit.GetAvatar();
                    this.runeAvatarRenderer.enabled = true;
                }

                // The button leads to the Tower menu and has nothing to do once it has loaded.
                this.itemDescriptionButton.Setup(MenuHolder.Menus.Tower,(onLoadedData)=>
                    {
                        return;
                    });

                if (this.loot)
                {                    
                    GameManager.instance.playerProfil.UpdateSO(null, OnSpiritRuneUpdated);
                }
                else
                {
                    Sprite spiritRunesSprite = Resources.Load<Sprite>("ShopIcon/Runes/Fond_rune");
                    
                    if (spiritRunesSprite != null)
                    {
                        TextureMemoryManager.AddTextureStatic(spiritRunesSprite.texture);
                    }
                    
                    AnimateChest(spiritRunesSprite);
                }

                this.countTxt.text = "x" + ((SpiritRune)_lastChestItem.value).count;
                break;
            case Chest.ChestItemTypes.PassiveBonus:
                this.auraRenderer.color = GameManager.instance.rarityColors.list[(int)item.rarity];
                this.displayedBall.sprite = GetRarityBall(item.rarity);

                this.itemDescriptionDetails.SetDescription(item.type, item.value);

                // A passive bonus is always granted and shown as a single unit.
                int count = 1;
                this.countTxt.text = "x" + count;

                if (this.loot)
                {
                    // Provisions one unit of the drawn bonus by id and name; OnBonusCommited then
                    // either animates or refunds.
                    GameManager.instance.userPassiveBonuses.ProvisionBonus(new UserPassiveBonus() { count = count, name = ((PassiveBonus)item.value).Name, passiveBonusId = ((PassiveBonus)item.value).id }, OnBonusCommited);
                }
                else
                {
                    AnimateChest(((PassiveBonus)_lastChestItem.value).icon);
                }
                break;
            case Chest.ChestItemTypes.Spirit:
                this.auraRenderer.color = GameManager.instance.rarityColors.list[(int)item.rarity];
                this.displayedBall.sprite = GetRarityBall(item.rarity);

                this.itemDescriptionDetails.SetDescription(item.type, item.value);

                if (this.loot)
                {
                    // UnlockSpirit builds and commits a new user spirit, and UnlockSpiritCallback
                    // then either animates or refunds.
                    UnlockSpirit((Spirit)item.value);
                }
                else
                {                    
                    AnimateChest(((Spirit)_lastChestItem.value).GetSkin());
                }
                break;
            case Chest.ChestItemTypes.JinRai:
                this.auraRenderer.color = GameManager.instance.rarityColors.list[(int)item.rarity];
                this.displayedBall.sprite = GetRarityBall(item.rarity);

                this.itemDescriptionDetails.SetDescription(item.type, item.value);

                if (this.loot)
                {
                    // The codex is refreshed first. OnJinraiUpdated then commits a new entry, and
                    // OnJinraiCommited animates.
                    GameManager.instance.JinraisCodex.UpdateSO(null, OnJinraiUpdated);
                }
                else
                {                    
                    AnimateChest(((JinRai)_lastChestItem.value).icon);
                }
                break;
        }
    }

    /// <summary>
    /// Second step of the rune chain. On a successful refresh it stores the drawn runes and commits
    /// only the Runes tag; on error it hides the avatar, logs, refunds and resets.
    /// </summary>
    private void OnSpiritRuneUpdated(object obj, System.Exception error, object userState)
    {
        if (error == null)
        {
            GameManager.instance.playerProfil.SetRunes((SpiritRune)_lastChestItem.value);
            GameManager.instance.playerProfil.Commit(new object[] { new UpdateTag[] { UpdateTag.Runes } }, OnSpiritRuneCommited);
        }
        else
        {
            this.runeAvatarRenderer.enabled = false;
            
            Debug.LogError("GiftMachine:OnSpiritRuneUpdated:Update playerprofil error : " + error.Message + "\n" + error.StackTrace);

            if (_useGems)
            {
                GameManager.instance.playerProfil.user.gems++;
            }
            else
            {
                moneyDisplay.Provision(price);
            }

            Reset();
        }
    }
    
    /// <summary>
    /// Last step of the rune chain. The rune background sprite is registered with
    /// TextureMemoryManager only when it loads, and AnimateChest runs even if the sprite is null.
    /// </summary>
    private void OnSpiritRuneCommited(object obj, System.Exception error, object userState)
    {
        if (error == null)
        {            
            Sprite spiritRunesSprite = Resources.Load<Sprite>("ShopIcon/Runes/Fond_rune");

            if (spiritRunesSprite != null)
            {
                TextureMemoryManager.AddTextureStatic(spiritRunesSprite.texture);
            }

            AnimateChest(spiritRunesSprite);
        }
        else
        {
            this.runeAvatarRenderer.enabled = false;

            Debug.LogError("GiftMachine:OnSpiritRuneCommited:Commit playerprofil error : " + error.Message + "\n" + error.StackTrace);

            if (_useGems)
            {
                GameManager.instance.playerProfil.user.gems++;
            }
            else
            {
                moneyDisplay.Provision(price);
            }

            Reset();
        }
    }

    /// <summary>
    /// Adds the drawn parchment count to the refreshed profile, then commits only the
    /// JinraiParchment tag; 4 owned plus 3 drawn, for example, commits 7.
    /// </summary>
    private void OnJinraiParchmentUpdated(object obj, System.Exception error, object userState)
    {
        if (error == null)
        {
            GameManager.instance.playerProfil.JinraiParchment += (int)_lastChestItem.value;
            GameManager.instance.playerProfil.Commit(new object[] { new UpdateTag[] { UpdateTag.JinraiParchment } }, OnJinraiParchmentCommited);
        }
        else
        {
            if (_useGems)
            {
                GameManager.instance.playerProfil.user.gems++;
            }
            else
            {
                moneyDisplay.Provision(price);
            }

            Reset();
        }
    }
    /// <summary>
    /// Last step of the parchment chain: on success it shows the parchment icon, on failure it
    /// refunds and resets.
    /// </summary>
    private void OnJinraiParchmentCommited(object obj, System.Exception error, object userState)
    {
        if (error == null)
        {
            Sprite JinraiParcheminSprite = Resources.Load<Sprite>("ShopIcon/JinraiParchment");
            
            if (JinraiParcheminSprite != null)
            {
                TextureMemoryManager.AddTextureStatic(JinraiParcheminSprite.texture);
            }
            
            AnimateChest(JinraiParcheminSprite);
        }
        else
        {
            if (_useGems)
            {
                GameManager.instance.playerProfil.user.gems++;
            }
            else
            {
                moneyDisplay.Provision(price);
            }

            Reset();
        }
    }
    /// <summary>
    /// Plays the animation with the bonus icon once provisioning succeeds.
    /// </summary>
    private void OnBonusCommited(object obj, System.Exception error, object userState)
    {
        if (error == null)
        {
            AnimateChest(((PassiveBonus)_lastChestItem.value).icon);
        }
        else
        {
            if (_useGems)
            {
                GameManager.instance.playerProfil.user.gems++;
            }
            else
            {
                moneyDisplay.Provision(price);
            }

            Reset();
        }
    }    

    /// <summary>
    /// Initialises the new spirit with the values given to Init and gives it the ids of the
    /// player's default weapon and shield. It reads .id from both defaults, so each list needs a
    /// default entry.
    /// </summary>
    public void UnlockSpirit(Spirit spirit)
    {
        UserSpirit userSpirit = new UserSpirit();
        userSpirit.Init(60, spirit.jinraiAffinity, spirit.id, -1, -1, -1);
        userSpirit.Name = spirit.Name;
        userSpirit.SetWeaponId(GameManager.instance.userWeapons.GetDefault<UserEquipment>(GameManager.instance.userWeapons.list).id);
        userSpirit.SetShieldId(GameManager.instance.userShields.GetDefault<UserEquipment>(GameManager.instance.userShields.list).id);

        GameManager.instance.userSpirits.CommitOne(userSpirit, UnlockSpiritCallback);
    }

    /// <summary>
    /// On success it casts userState to UserSpirit and adds it to the local collection, then
    /// animates with the spirit's skin.
    /// </summary>
    public void UnlockSpiritCallback(object obj, Exception error, object userState)
    {
        if (error == null)
        {
            GameManager.instance.userSpirits.Add((UserSpirit)userState);            
            AnimateChest(((Spirit)_lastChestItem.value).GetSkin());
        }
        else
        {
            if (_useGems)
            {
                GameManager.instance.playerProfil.user.gems++;
            }
            else
            {
                moneyDisplay.Provision(price);
            }

            Reset();
        }
    }

    /// <summary>
    /// Builds a non-default, level 1 codex entry with id -1 for the drawn JinRai and commits it.
    /// </summary>
    private void OnJinraiUpdated(object obj, Exception error, object userState)
    {
        if (error == null)
        {
            var list = GameManager.instance.JinraisCodex;
            UserJinRai userJinrai = new UserJinRai();
            userJinrai.id = -1;
            userJinrai.isDefault = false;
            userJinrai.jinRaiId = ((JinRai)_lastChestItem.value).id;
            userJinrai.level = 1;
            userJinrai.name = ((JinRai)_lastChestItem.value).name;
            list.CommitOne(userJinrai, OnJinraiCommited);
        }
        else
        {
            if (_useGems)
            {
                GameManager.instance.playerProfil.user.gems++;
            }
            else
            {
                moneyDisplay.Provision(price);
            }

            Reset();
        }
    }

    private void OnJinraiCommited(object obj, Exception error, object userState)
    {
        if (error == null)
        {            
            AnimateChest(((JinRai)_lastChestItem.value).icon);
        }
        else
        {
            if (_useGems)
            {
                GameManager.instance.playerProfil.user.gems++;
            }
            else
            {
                moneyDisplay.Provision(price);
            }

            Reset();
        }
    }
    
    /// <summary>
    /// Shared end of every successful draw: puts the item sprite on the treasure image, fires the
    /// animator's Start trigger, then raises checkGoogleEvent.
    /// </summary>
    private void AnimateChest(Sprite chestItemSprite)
    {
        this.tresureRenderer.sprite = chestItemSprite;
        
        // Start animation
        this.machineAnimator.SetTrigger("Start");

        // google event
        if (checkGoogleEvent != null)
            checkGoogleEvent(GoogleEvents.GoogleEventType.MachineUsed, 1);
    }

    /// <summary>
    /// Ignores clicks while the tutorial blocks the machine or while the button is not showing the
    /// ready sprite. The pushed sprite set here keeps further clicks out until Reset runs.
    /// </summary>
    private void OnMouseDown()
    {
        if(TutorialManager.TutorialQuestion("BlockGamblingInteract"))
        {
            return;
        }

        if (this.button.sprite == this.rdyButton)
        {
            this.button.sprite = this.pushedButton;
            this.backButton.interactable = this.codexButton.interactable = false;
            SoundManager.PlayUI(SoundManager.UISounds.GamblingButton);
            Exchange();            
            TutorialManager.TutorialNextStep("OnGamblingMachineTry");
        }
    }

    /// <summary>
    /// Refreshes the profile before reading battle points, so the price check in OnPlayerUpdated
    /// sees current values.
    /// </summary>
    private void Exchange()
    {
        GameManager.instance.playerProfil.UpdateSO(null, OnPlayerUpdated);
    }

    private void OnPlayerUpdated(object obj, System.Exception error, object userState)
    {
        if (error == null)
        {
            int battlePoints = GameManager.instance.playerProfil.user.battlePoint;
            // Enough points to pay: moneyDisplay.Use deducts the price, and only the BattlePoint
            // tag is committed.
            if (battlePoints >= this.price)
            {
                this.moneyDisplay.Use(this.price);
                GameManager.instance.playerProfil.Commit(new object[] { new UpdateTag[] { UpdateTag.BattlePoint } }, OnPlayerCommited);
            }
            else
            {
                // Not enough points: the gems pop-up gets the missing amount, so a price of 500
                // with 320 points shows 180. Exchanging continues at OnPlayerGemsCommited, and
                // closing the pop-up resets the machine.
                PopUpGamblingGems popUp = PopUpManager.Instance.Show(PopUpManager.PopUpType.GamblingGems, string.Empty, string.Empty, string.Empty, null, null, true) as PopUpGamblingGems;
                int missingGold = this.price - battlePoints;
                popUp.SetMissingRessources(missingGold, Currencies.Currency.Gold);
                popUp.OnExhange += OnPlayerGemsCommited;
                popUp.SetCloseCallBack(OnPlayerGemsClosed);
            }
        }
        else
        {
            // The refresh failed before anything was paid, so there is only the reset to do.
            Reset();
        }
    }

    /// <summary>
    /// Records battle points as the payment, so later failures refund the price; a failed commit
    /// refunds right here.
    /// </summary>
    private void OnPlayerCommited(object obj, System.Exception error, object userState)
    {
        if (error == null)
        {
            _useGems = false;
            OnOpenChest();
        }
        else
        {
            moneyDisplay.Provision(price);
            _useGems = false;
            Reset();
        }
    }

    /// <summary>
    /// Records gems as the payment, so later failures add one gem back.
    /// </summary>
    private void OnPlayerGemsCommited(object obj, System.Exception error, object userState)
    {
        if (error == null)
        {
            _useGems = true;
            OnOpenChest();
        }
        else
        {
            GameManager.instance.playerProfil.user.gems++;
            _useGems = true;
            Reset();
        }
    }
    
    private void OnPlayerGemsClosed()
    {
        Reset();
    }

    /// <summary>
    /// Marks the reveal finished so that Update can close it. The description button becomes usable
    /// unless the tutorial disables the return.
    /// </summary>
    public void EventImplementation(string argument = null)
    {
        _ended = true;
        this.itemDescriptionButton.isInteractable = !TutorialManager.TutorialQuestion("DisableGamblingMachineReturn");
        TutorialManager.TutorialNextStep("OnGamblingMachineAnimEnded");
    }

    /// <summary>
    /// Resets the machine's UI each time it is enabled, showing an information pop-up first when
    /// the weapon or shield inventory is full.
    /// </summary>
    void OnEnable()
    {
        PopUpInfo popUpInfo = null;

        if (GameManager.instance.userWeapons.IsInventoryFull || GameManager.instance.userShields.IsInventoryFull)
        {
            popUpInfo = PopUpManager.Instance.Show(PopUpManager.PopUpType.Information, TranslationManager.GetTranslationStatic(key:"EquipmentSent", tableName: "Emails"), TranslationManager.GetTranslationStatic(key: "InventoryFullTitle", tableName: "Emails"), string.Empty) as PopUpInfo;
        }
        
        this.tresureRenderer.color.SetAlphaZero();
        this.button.sprite = rdyButton;
        if (TutorialManager.TutorialQuestion("DisableGamblingMachineReturn"))
        {
            this.backButton.gameObject.SetActive(false);
            this.codexButton.gameObject.SetActive(false);
        }
        else
        {
            this.backButton.interactable = this.codexButton.interactable = true;
        }
        this.itemDescriptionButton.isInteractable = false;

        // Under the tutorial chest rule, the chest is picked again on every enable.
        if (TutorialManager.TutorialQuestion("NeedSpecificChest"))
        {            
            SetupChest();
        }
    }

    private void Update()
    {
        // The first left click after the reveal ends plays the End trigger and resets the machine.
        if (Input.GetMouseButtonDown(0) && this._ended)
        {
            this.machineAnimator.SetTrigger("End");
            TutorialManager.TutorialNextStep("OnGamblingMachineItemClick");
            Reset();
        }
    }

    /// <summary>
    /// Puts the machine back in its ready state: navigation buttons enabled, ready sprite, draw not
    /// ended. It leaves _useGems and _lastChestItem as they are.
    /// </summary>
    private void Reset()
    {
        this.backButton.interactable = this.codexButton.interactable = true;
        this.button.sprite = this.rdyButton;
        this._ended = false;
    }
    /// <summary>
    /// Always reports the event as completed.
    /// </summary>
    public bool CheckEventCompleted(GoogleEvents.GoogleEventType eventType)
    {
        return true;
    }

    /// <summary>
    /// Drops the references to scene objects and to the chest when the machine is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        this.machineAnimator = null;
        
        this.rdyButton = null;
        this.pushedButton = null;
        this.button = null;
        this.auraRenderer = null;
        this.tresureRenderer = null;
        this.countTxt = null;
        this.moneyDisplay = null;

        this.backButton = null;
        this.codexButton = null;
        
        this.displayedBall = null;
        this.uselessBall = null;
        this.commonBall = null;
        this.rareBall = null;
        this.fantasticBall = null;
        this.legendaryBall = null;
        
        this.itemDescriptionDetails = null;
        this.itemDescriptionButton = null;

        this.chest = null;
    }
}
