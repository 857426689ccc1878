/*
 * Picks a chest, waits half a second, grants one random reward from it, and plays an opening
 * animation that shows that reward. SetupChest resolves the chest, applies its skin sprites and
 * schedules OnOpenChest. Weapons and shields are granted locally and animate at once. Every other
 * reward type first refreshes or commits data on the server, and the animation plays only from the
 * success callback at the end of that chain. _lastChestItem carries the drawn item into callbacks
 * that don't receive it. _skinOwned marks a duplicate skin that was paid out instead, and _ended
 * keeps HideChest inert until the animation has finished.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PopUpChest : PopUpInfo
{
    /// <summary>
    /// Driven only by triggers: "Open", "OpenGold" and "HideChest".
    /// </summary>
    public Animator popUpAnimator;
    public Image auraImage;
    /// <summary>
    /// Main reward image; AnimateChest writes to it unless another container image is passed in.
    /// </summary>
    public Image tresureImage;
    /// <summary>
    /// Spirit avatar drawn over the treasure for spirit-rune rewards; it is hidden again at the
    /// start of each draw.
    /// </summary>
    public Image runeAvatarRenderer;
    /// <summary>
    /// Alternate container that AnimateChest fills and enables for boss rock and boss chain
    /// rewards, in place of the treasure image.
    /// </summary>
    public Image bossMaterial;
    /// <summary>
    /// Quantity label such as "x5"; cleared before each draw and set only for counted rewards.
    /// </summary>
    public Text countText;

    //Chest Rendering
    public Image botChestImage;
    public Image topChestImage;
    /// <summary>
    /// Besides its sprite, the closer image takes its vertical anchored position from the chest
    /// skin's closerPosY and keeps its x.
    /// </summary>
    public Image closerChestImage;

    /// <summary>
    /// Kept only for the error log when no item can be drawn.
    /// </summary>
    int chestId;
    Chest chest;

    /// <summary>
    /// Read back by the passive bonus, spirit and skin callbacks, whose userState does not hold the
    /// chest item.
    /// </summary>
    Chest.ChestItem _lastChestItem;

    /// <summary>
    /// Set by OnEndAnimateChest; until then HideChest does nothing.
    /// </summary>
    bool _ended = false;

    #region Skin
    [Header("Skin")]
    public Text twiceSkinGoldCount;
    /// <summary>
    /// True once a duplicate skin was turned into the TwiceSkinReward payout; it selects the
    /// "OpenGold" trigger and fills twiceSkinGoldCount.
    /// </summary>
    bool _skinOwned = false;
    #endregion

    #region Setup Related
    /// <summary>
    /// Both flags are reset so a reused popup starts clean. An id of 0 or below means a chest
    /// picked by player level through chestRange; any positive id is looked up directly.
    /// </summary>
    public void SetupChest(int chestId)
    {
        _ended = false;
        _skinOwned = false;        

        this.chestId = chestId;
        if (chestId < 1)
        {
            chest = GameManager.instance.chestRange.GetChestByLevel();
        }
        else
        {
            chest = GameManager.instance.chests.GetFromId(chestId);
        }

        //Chest rendering
        ChestSkin chestSkin = chest.Skin;
        // A chest without a skin leaves the three chest images with whatever sprites they already
        // have.
        if (chestSkin != null)
        {
            botChestImage.sprite = chestSkin.BotChestSprite;
            topChestImage.sprite = chestSkin.TopChestSprite;
            closerChestImage.sprite = chestSkin.CloserChestSprite;
            closerChestImage.rectTransform.anchoredPosition = new Vector2(closerChestImage.rectTransform.anchoredPosition.x, chestSkin.closerPosY);
        }

        // Invoke finds the method by its name string, so OnOpenChest must keep exactly this name.
        Invoke("OnOpenChest", 0.5f);
    }

    /// <summary>
    /// Draws an item, retries while its value is null, then branches on the item type.
    /// </summary>
    void OnOpenChest()
    {
        Chest.ChestItem chestItem = chest.GetRandomChestItem();

        // The retry budget equals the number of weapon definitions: with 12 weapons there is one
        // first draw plus up to 12 more.
        int attempts = GameManager.instance.weapons.list.Count;
        while (attempts > 0 && chestItem.value == null)
        {
            chestItem = chest.GetRandomChestItem();
            attempts--;
        }

        // On either log-and-return path no trigger fires and _ended stays false, so HideChest will
        // not close the popup.
        if (attempts == 0 && chestItem.value == null)
        {
            Debug.LogError("No chest item finded... Chest ID : " + chestId);
            return;
        }

        if (chestItem.value == null)
        {
            Debug.LogError("Nothing in the chest !!!! :(");
            return;
        }

        // Shared visuals are reset here because some branches below shrink or hide them.
        runeAvatarRenderer.enabled = false;
        tresureImage.transform.localScale = Vector3.one;
        countText.text = string.Empty;
        // Only Weapon and Shield animate immediately; every other case waits for its server
        // callback to succeed.
        switch (chestItem.type)
        {
            case Chest.ChestItemTypes.Weapon:
                UserEquipment weapon = GameManager.instance.userWeapons.Loot((Equipment)chestItem.value, chestItem.rarity);
                // When present, extraData is an object[] holding an int-castable
                // EquipmentStatCustomType and a StatModifier. MainStat copies only the attack
                // value onto the looted weapon; All replaces its whole modifier.
                if(chestItem.extraData != null)
                {
                    Chest.EquipmentStatCustomType type = (Chest.EquipmentStatCustomType)(int)((object[])chestItem.extraData)[0];
                    StatModifier customSMod = (StatModifier)((object[])chestItem.extraData)[1];
                    switch (type)
                    {
                        case Chest.EquipmentStatCustomType.MainStat:
                            weapon.statModifier.atkModifier = customSMod.atkModifier;
                            break;

                        case Chest.EquipmentStatCustomType.All:
                            weapon.statModifier = customSMod;
                            break;
                    }
                }

                // Aura colour is picked by the rarity enum's integer value as an index into
                // rarityColors.
                auraImage.color = GameManager.instance.rarityColors.list[(int)chestItem.rarity];
                AnimateChest(((Equipment)chestItem.value).Skin);
                break;

            case Chest.ChestItemTypes.Shield:
                // Same flow as the weapon case, except that MainStat copies the defence value.
                UserEquipment shield = GameManager.instance.userShields.Loot((Equipment)chestItem.value, chestItem.rarity);
                if (chestItem.extraData != null)
                {
                    Chest.EquipmentStatCustomType type = (Chest.EquipmentStatCustomType)(int)((object[])chestItem.extraData)[0];
                    StatModifier customSMod = (StatModifier)((object[])chestItem.extraData)[1];
                    switch (type)
                    {
                        case Chest.EquipmentStatCustomType.MainStat:
                            shield.statModifier.defModifier = customSMod.defModifier;
                            break;

                        case Chest.EquipmentStatCustomType.All:
                            shield.statModifier = customSMod;
                            break;
                    }
                }

                auraImage.color = GameManager.instance.rarityColors.list[(int)chestItem.rarity];
                AnimateChest(((Equipment)chestItem.value).Skin);
                break;

            case Chest.ChestItemTypes.SpiritRunes:
                

                // If a spirit matches the rune id, its default avatar is shown and the treasure
                // image shrinks to 0.6 of its size; if none matches, only the rune icon appears.
                Spirit spirit = GameManager.instance.spirits.GetFromId(((SpiritRune)chestItem.value).id);
                if (spirit != null)
                {
                    runeAvatarRenderer.sprite = spirit.GetAvatar(string.Empty);
                    runeAvatarRenderer.enabled = true;
                    tresureImage.transform.localScale *= 0.6f;
                }

                // The rune is passed as userState so OnSpiritRuneUpdated can apply it to the
                // refreshed profile.
                GameManager.instance.playerProfil.UpdateSO(null, OnSpiritRuneUpdated, chestItem.value);

                auraImage.color = GameManager.instance.rarityColors.list[0];
                countText.text = "x" + ((SpiritRune)chestItem.value).count;
                break;

            case Chest.ChestItemTypes.JinraiParchment:
                GameManager.instance.playerProfil.UpdateSO(null, OnJinraiParchmentUpdated, chestItem.value);

                auraImage.color = GameManager.instance.rarityColors.list[0];
                // Here the value is the amount itself; the callback unboxes it as an int.
                countText.text = "x" + chestItem.value.ToString();
                break;

            case Chest.ChestItemTypes.PassiveBonus:
                _lastChestItem = chestItem;
                // Provisions a bonus with a count of 1; the animation waits for OnBonusCommited.
                GameManager.instance.userPassiveBonuses.ProvisionBonus(new UserPassiveBonus() { count = 1, name = ((PassiveBonus)chestItem.value).Name, passiveBonusId = ((PassiveBonus)chestItem.value).id }, OnBonusCommited);
                

                auraImage.color = GameManager.instance.rarityColors.list[0];
                break;

            case Chest.ChestItemTypes.Spirit:
                _lastChestItem = chestItem;
                UnlockSpirit((Spirit)chestItem.value);
                // Spirits always use rarityColors entry 4, not the item's rarity.
                auraImage.color = GameManager.instance.rarityColors.list[4];

                break;

            case Chest.ChestItemTypes.Skin:
                _lastChestItem = chestItem;
                
                // Skin chain: refresh the user's skins, then either commit the new skin or pay out
                // a duplicate as gold; both paths animate from OnUserSpiritSkinsCommited.
                GameManager.instance.userSpiritSkins.UpdateSO(null, OnUserSpiritSkinsUpdated, chestItem.value);

                auraImage.color = GameManager.instance.rarityColors.list[(int)chestItem.rarity];
                break;

            case Chest.ChestItemTypes.BossRock:
                // Both images are hidden; AnimateChest later shows the icon in bossMaterial
                // instead.
                runeAvatarRenderer.enabled = false;
                tresureImage.enabled = false;

                GameManager.instance.playerProfil.UpdateSO(null, OnBossRockUpdated, chestItem.value);

                auraImage.color = GameManager.instance.rarityColors.list[0];
                countText.text = "x" + chestItem.value.ToString();
                break;
            case Chest.ChestItemTypes.BossChain:
                runeAvatarRenderer.enabled = false;
                tresureImage.enabled = false;

                GameManager.instance.playerProfil.UpdateSO(null, OnBossChainUpdated, chestItem.value);

                auraImage.color = GameManager.instance.rarityColors.list[0];
                countText.text = "x" + chestItem.value.ToString();
                break;
        }
    }

    #region SpiritRune
    /// <summary>
    /// Each Updated handler runs after the profile refresh, adds the reward to the fresh data and
    /// commits only the field named by its UpdateTag. On error nothing is granted and no animation
    /// plays.
    /// </summary>
    void OnSpiritRuneUpdated(object obj, Exception error, object userState)
    {
        if(error == null)
        {
            GameManager.instance.playerProfil.SetRunes((SpiritRune)userState);
            GameManager.instance.playerProfil.Commit(new object[] { new UpdateTag[] { UpdateTag.Runes } }, OnSpiritRuneCommited);
        }
    }

    void OnJinraiParchmentUpdated(object obj, Exception error, object userState)
    {
        if (error == null)
        {
            // userState is the amount that OnOpenChest passed in.
            GameManager.instance.playerProfil.JinraiParchment += (int)userState;
            GameManager.instance.playerProfil.Commit(new object[] { new UpdateTag[] { UpdateTag.JinraiParchment } }, OnJinraiParchmentCommited);
        }
    }

    void OnBossRockUpdated(object obj, Exception error, object userState)
    {
        if (error == null)
        {
            GameManager.instance.playerProfil.user.bossRock += (int)userState;
            GameManager.instance.playerProfil.Commit(new object[] { new UpdateTag[] { UpdateTag.BossRock } }, OnBossRockCommited);
        }
    }

    void OnBossChainUpdated(object obj, Exception error, object userState)
    {
        if (error == null)
        {
            GameManager.instance.playerProfil.user.bossChain += (int)userState;
            GameManager.instance.playerProfil.Commit(new object[] { new UpdateTag[] { UpdateTag.BossChain } }, OnBossChainCommited);
        }
    }

    /// <summary>
    /// Each Commited handler loads its currency icon from Resources, registers the texture with
    /// TextureMemoryManager when found, and starts the animation. A missing sprite still animates,
    /// with a null sprite.
    /// </summary>
    void OnSpiritRuneCommited(object obj, Exception error, object userState)
    {
        if(error == null)
        {
            Sprite c = Resources.Load<Sprite>("Currencies/SpiritRune");
            if (c != null) TextureMemoryManager.AddTextureStatic(c.texture);
            AnimateChest(c);
        }
    }

    void OnJinraiParchmentCommited(object obj, Exception error, object userState)
    {
        if (error == null)
        {
            Sprite c = Resources.Load<Sprite>("Currencies/JinraiParchment");
            if (c != null) TextureMemoryManager.AddTextureStatic(c.texture);
            AnimateChest(c);
        }
    }

    void OnBossRockCommited(object obj, Exception error, object userState)
    {
        if (error == null)
        {
            Sprite c = Resources.Load<Sprite>("Currencies/BossRock");
            if (c != null) TextureMemoryManager.AddTextureStatic(c.texture);
            // Boss icons go into bossMaterial at scale 1 with the plain "Open" trigger.
            AnimateChest(c, 1, "Open", bossMaterial);
        }
    }

    void OnBossChainCommited(object obj, Exception error, object userState)
    {
        if (error == null)
        {            
            Sprite c = Resources.Load<Sprite>("Currencies/BossChain");
            if (c != null) TextureMemoryManager.AddTextureStatic(c.texture);
            AnimateChest(c, 1, "Open", bossMaterial);
        }
    }
    #endregion

    /// <summary>
    /// The provisioning callback does not carry the bonus, so its icon is read from _lastChestItem.
    /// </summary>
    void OnBonusCommited(object obj, Exception error, object userState)
    {
        if (error == null)
        {
            AnimateChest(((PassiveBonus)_lastChestItem.value).icon);
        }
    }
    #endregion

    /// <summary>
    /// Builds a UserSpirit from the definition, equips the user's default weapon and shield, and
    /// commits it. It is added to the local list only in UnlockSpiritCallback.
    /// </summary>
    public void UnlockSpirit(Spirit spirit)
    {
        UserSpirit userSpirit = new UserSpirit();
        userSpirit.Init(60, spirit.jinraiAffinity, spirit.id);
        userSpirit.Name = spirit.Name;
        userSpirit.SetWeaponId(GameManager.instance.userWeapons.GetDefault<UserEquipment>(GameManager.instance.userWeapons.list).id);
        userSpirit.SetShieldId(GameManager.instance.userShields.GetDefault<UserEquipment>(GameManager.instance.userShields.list).id);
        GameManager.instance.userSpirits.CommitOne(userSpirit, UnlockSpiritCallback);
    }

    public void UnlockSpiritCallback(object obj, Exception error, object userState)
    {
        if(error == null)
        {
            // The spirit joins the local list only after the server accepted it; the animation
            // then shows its currently selected skin.
            GameManager.instance.userSpirits.Add((UserSpirit)userState);
            AnimateChest(((Spirit)_lastChestItem.value).GetSkin(((UserSpirit)userState).GetSelectedSkinName() ));
        }
    }

    /// <summary>
    /// Ownership is matched by spiritSkinId. A skin the user lacks is committed as a new
    /// UserSpiritSkin with an id from GetUnicId. An owned skin instead starts a payout of the
    /// TwiceSkinReward setting through OnGoldUpdated.
    /// </summary>
    void OnUserSpiritSkinsUpdated(object obj, Exception error, object userState)
    {
        if(error == null)
        {
            SpiritSkin skin = (SpiritSkin)userState;
            // Built before the ownership check but committed only on the new-skin path.
            UserSpiritSkin userSpiritSkin = new UserSpiritSkin() { name = skin.name, id = GameManager.instance.userSpiritSkins.GetUnicId(), isDefault = false, spiritSkinId = skin.id};

            if(GameManager.instance.userSpiritSkins.list.Find(s => s.spiritSkinId == skin.id) == null)
            {
                GameManager.instance.userSpiritSkins.CommitOne(userSpiritSkin, OnUserSpiritSkinsCommited);

            } else
            {
                // The setting is read from EconomicGameSettings by the enum name's string and cast
                // to int.
                int goldReward = (int)GameManager.instance.gameSettings.GetSettingFromType("EconomicGameSettings").GetSettingValue(EconomicGameSettings.SettingsRef.TwiceSkinReward.ToString());
                GameManager.instance.playerProfil.UpdateSO(null, OnGoldUpdated, goldReward);
            }
        } else
        {
            Debug.LogError("PopUpChest:UnlockSpiritCallback:Update userSpiritSkin error : " + error.Message + "\n" + error.StackTrace);
        }
    }

    void OnGoldUpdated(object obj, Exception error, object userState)
    {
        if(error == null)
        {
            // Set before the commit so that OnUserSpiritSkinsCommited chooses the "OpenGold"
            // trigger.
            _skinOwned = true;
            // The payout is added to battlePoint and committed under UpdateTag.BattlePoint.
            GameManager.instance.playerProfil.user.battlePoint += (int)userState;
            GameManager.instance.playerProfil.Commit(new object[] { new UpdateTag[] { UpdateTag.BattlePoint } }, OnUserSpiritSkinsCommited);
        } else
        {
            Debug.LogError("PopUpChest:UnlockSpiritCallback:Update userProfil error : " + error.Message + "\n" + error.StackTrace);
        }
    }

    void OnUserSpiritSkinsCommited(object obj, Exception error, object userState)
    {
        if(error == null)
        {
            Debug.Log("UserSpiritSkin added !");
            // The skin's sprite is fetched through its spirit and shown with pivot (0.5, 0.35) at
            // scale 1.5.
            SpiritSkin ss = (SpiritSkin)_lastChestItem.value;
            Spirit s = GameManager.instance.spirits.GetFromId(ss.spiritId);

            if (_skinOwned)
            {
                AnimateChest(s.GetSkin(ss.name), new Vector2(0.5f, 0.35f), 1.5f,"OpenGold");
            }
            else
            {
                AnimateChest(s.GetSkin(ss.name), new Vector2(0.5f, 0.35f), 1.5f);
            }
        } else
        {
            Debug.LogError("PopUpChest:UnlockSpiritCallback:Commit userSpiritSkin error : " + error.Message + "\n" + error.StackTrace);
        }
    }

    /// <summary>
    /// Overload that uses a centred pivot of (0.5, 0.5).
    /// </summary>
    void AnimateChest(Sprite chestItemSprite, float customGlobalScale = 1, string customAnimation = "Open", Image container = null)
    {
        AnimateChest(chestItemSprite, new Vector2(0.5f, 0.5f), customGlobalScale, customAnimation, container);
    }

    /// <summary>
    /// Puts the sprite into the treasure image or into the given container, multiplies that image's
    /// current scale, resets its pivot and position, and then fires the trigger. Because the scale
    /// is multiplied, a rune at 0.6 called with 1 stays at 0.6, while a skin reset to 1 at draw
    /// start ends at 1.5.
    /// </summary>
    void AnimateChest(Sprite chestItemSprite, Vector2 customPivot, float customGlobalScale = 1, string customAnimation = "Open", Image container = null)
    {
        if (container == null)
        {
            tresureImage.sprite = chestItemSprite;
            tresureImage.transform.localScale *= customGlobalScale;
            tresureImage.rectTransform.pivot = customPivot;
            tresureImage.rectTransform.anchoredPosition = Vector2.zero;
        }
        else
        {
            container.sprite = chestItemSprite;
            // Only the container path enables its image; the treasure image keeps the enabled
            // state the draw left it in.
            container.enabled = true;
            container.transform.localScale *= customGlobalScale;
            container.rectTransform.pivot = customPivot;
            container.rectTransform.anchoredPosition = Vector2.zero;
        }
        popUpAnimator.SetTrigger(customAnimation);
    }

    /// <summary>
    /// Lets HideChest work from now on. For a duplicate skin it reads TwiceSkinReward again and
    /// shows it in ToSpaceString format.
    /// </summary>
    public void OnEndAnimateChest()
    {
        _ended = true;
        if (_skinOwned)
        {
            int goldReward = (int)GameManager.instance.gameSettings.GetSettingFromType("EconomicGameSettings").GetSettingValue(EconomicGameSettings.SettingsRef.TwiceSkinReward.ToString());
            twiceSkinGoldCount.text = "x" + goldReward.ToSpaceString();
        }
    }

    /// <summary>
    /// Ignored until OnEndAnimateChest has set _ended.
    /// </summary>
    public void HideChest()
    {
        if (_ended)
        {
            popUpAnimator.SetTrigger("HideChest");
        }
    }
}
