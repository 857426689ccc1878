/*
 * Inbox row for a message carrying a reward. Init lets the base set the title and expiry, then
 * HandleAttachment picks an icon and an xN count or hides the attachment area. Opening the row
 * disables the button and either grants the item at once or first calls the profile's UpdateSO.
 * UpdateCallback then applies the amount and commits the changed field. CommitCallback re-enables
 * the button and deletes the message on success, and network errors at either stage show a
 * translated try-later popup.
 */
using UnityEngine.UI;
using UnityEngine;
using System;

public class InBoxGift : InBoxMessage
{
    /// <summary>
    /// Icons chosen by attachment type. Chests, bonuses, spirits and some currencies take their
    /// icon from GameManager lookups instead.
    /// </summary>
    public Sprite gemsSprite;
    public Sprite moneySprite;
    public Sprite battleMoneySprite;
    public Sprite energy;
    public GameObject attachmentObject;
    public Image attachmentImage;
    public Text attachmentCount;
    public Button actionButton;

    public override void Init(EmailsS msg, InBoxManager manager)
    {
        base.Init(msg, manager);
        // Runs after base.Init, which may already have deleted an expired message.
        this.HandleAttachment(this.message.attachment.type, this.message.attachment.count, this.message.attachment.attachmentId);
    }

    protected void HandleAttachment(EmailsS.AttachmentType attachmentType, int count, int ID)
    {
        // No attachment, or a count of zero or less, hides the whole attachment area whatever the
        // type.
        if (attachmentType == EmailsS.AttachmentType.None || count <= 0)
        {
            this.attachmentObject.SetActive(false);
        }
        else
        {
            this.attachmentObject.SetActive(true);
            if (this.message.attachment.count > 0)
            {
                switch (attachmentType)
                {
                    case EmailsS.AttachmentType.Gems:
                        this.attachmentImage.sprite = this.gemsSprite;
                        // The count is shown with an x prefix, so 25 gems gives x25.
                        this.attachmentCount.text = "x" + count;
                        break;
                    case EmailsS.AttachmentType.Money:
                        this.attachmentImage.sprite = this.battleMoneySprite;
                        this.attachmentCount.text = "x" + count;
                        break;
                    case EmailsS.AttachmentType.BattleMoney:
                        this.attachmentImage.sprite = this.battleMoneySprite;
                        this.attachmentCount.text = "x" + count;
                        break;

                    // Weapons, shields, spirits and players show no attachment area even though
                    // they carry one.
                    case EmailsS.AttachmentType.Weapon:
                        this.attachmentObject.SetActive(false);
                        break;
                    case EmailsS.AttachmentType.Shield:
                        this.attachmentObject.SetActive(false);
                        break;
                    case EmailsS.AttachmentType.Spirit:
                        this.attachmentObject.SetActive(false);
                        break;
                    case EmailsS.AttachmentType.Player:
                        this.attachmentObject.SetActive(false);
                        break;
                    case EmailsS.AttachmentType.Energy:
                        this.attachmentImage.sprite = this.energy;
                        this.attachmentCount.text = "x" + count;
                        break;
                    case EmailsS.AttachmentType.None:
                        break;
                    case EmailsS.AttachmentType.Chest:

                        Chest chest;
                        // An id below 1 means no set chest, so the chest for the player's level is
                        // taken from chestRange. If that gives none, the lookup below uses the id
                        // as it came.
                        if (ID < 1)
                        {
                            chest = GameManager.instance.chestRange.GetChestByLevel();
                            if (chest != null)
                                ID = chest.id;
                        }
                        chest = GameManager.instance.chests.GetFromId(ID);
                        if (chest != null)
                        {
                            // Only the sprite depends on the chest. The count text is set even
                            // when no chest is found, and the sprite is then left as it was.
                            ChestSkin chestSkin = GameManager.instance.chestSkins.GetFromId(chest.skinId);
                            this.attachmentImage.sprite = chestSkin.Skin;
                        }
                        this.attachmentCount.text = "x" + count;
                        break;

                    case EmailsS.AttachmentType.PassiveBonus:

                        PassiveBonus bonus = GameManager.instance.passiveBonuses.GetFromId(ID);
                        if(bonus != null)
                            this.attachmentImage.sprite = bonus.icon;
                        this.attachmentCount.text = "x" + count;
                        break;

                    case EmailsS.AttachmentType.SpiritRune:
                    case EmailsS.AttachmentType.Runes:

                        // Both rune types show the avatar of the spirit whose id the attachment
                        // carries.
                        Spirit spirit = GameManager.instance.spirits.GetFromId(ID);
                        if (spirit != null)
                            this.attachmentImage.sprite = spirit.GetAvatar(string.Empty);
                        this.attachmentCount.text = "x" + count;
                        break;

                    // Parchment and forge scrap icons come from the currency table rather than
                    // from the sprite fields.
                    case EmailsS.AttachmentType.JinraiPerchemin:
                        this.attachmentImage.sprite = GameManager.instance.currencies.GetIcon(Currencies.Currency.JinraiParchment);
                        this.attachmentCount.text = "x" + count;
                        break;
                    case EmailsS.AttachmentType.ForgeScrap:
                        this.attachmentImage.sprite = GameManager.instance.currencies.GetIcon(Currencies.Currency.ForgeScrap);
                        this.attachmentCount.text = "x" + count;
                        break;
                    default:
                        this.attachmentObject.SetActive(false);
                        break;
                }
            }
        }
    }

    protected override void OnOpenMessage()
    {
        // Stays disabled while requests are in flight; only CommitCallback turns it back on.
        this.actionButton.interactable = false;
        switch (this.message.attachment.type)
        {
            case EmailsS.AttachmentType.Gems:
                // Currency rewards go through UpdateSO first. The amount is only added in
                // UpdateCallback once that call succeeds.
                GameManager.instance.playerProfil.UpdateSO(null, this.UpdateCallback, null, true);
                break;
            case EmailsS.AttachmentType.Money:
                break;
            case EmailsS.AttachmentType.BattleMoney:
                GameManager.instance.playerProfil.UpdateSO(null, this.UpdateCallback, null, true);
                break;
            case EmailsS.AttachmentType.Weapon:
                // The rarity name is read from the attachment's other field, and Enum.Parse throws
                // if it is not a Rarity member name. Loot takes no callback, so the message is
                // deleted straight away.
                GameManager.instance.userWeapons.Loot(this.message.attachment.attachmentId, (Rarity)Enum.Parse(typeof(Rarity), this.message.attachment.other), false);
                this.Delete();
                break;
            case EmailsS.AttachmentType.Shield:
                GameManager.instance.userShields.Loot(this.message.attachment.attachmentId, (Rarity)Enum.Parse(typeof(Rarity), this.message.attachment.other), false);
                this.Delete();
                break;
            case EmailsS.AttachmentType.Spirit:
                // The spirit is committed directly, so CommitCallback alone decides whether the
                // message is deleted.
                GameManager.instance.userSpirits.CommitOne(new UserSpirit() { spiritId = this.message.attachment.attachmentId }, this.CommitCallback, true);
                break;
            case EmailsS.AttachmentType.Player:
                break;
            case EmailsS.AttachmentType.None:
                break;
            case EmailsS.AttachmentType.Energy:
                GameManager.instance.playerProfil.UpdateSO(null, this.UpdateCallback, null, true);
                break;
            case EmailsS.AttachmentType.Chest:
                // The chest popup takes over from here, so the message is deleted as soon as it is
                // shown.
                PopUpChest popUp = PopUpManager.Instance.Show(PopUpManager.PopUpType.Chest, string.Empty, string.Empty, string.Empty, null, null, true) as PopUpChest;
                popUp.SetupChest(this.message.attachment.attachmentId);
                this.Delete();
                break;

            case EmailsS.AttachmentType.PassiveBonus:

                PassiveBonus bonus = GameManager.instance.passiveBonuses.GetFromId(this.message.attachment.attachmentId);
                if (bonus != null)
                {
                    // One entry per unit, each with count 1: a count of 3 gives three entries for
                    // the same bonus id. An unknown bonus id sends nothing.
                    UserPassiveBonus[] userBonuses = new UserPassiveBonus[this.message.attachment.count];
                    for (int i = 0; i < this.message.attachment.count; ++i)
                    {
                        userBonuses[i] = new UserPassiveBonus { count = 1, passiveBonusId = this.message.attachment.attachmentId };
                    }
                    GameManager.instance.userPassiveBonuses.ProvisionBonus(userBonuses, UpdateCallback);
                }
                break;

            case EmailsS.AttachmentType.SpiritRune:
            case EmailsS.AttachmentType.Runes:

                GameManager.instance.playerProfil.UpdateSO(null, this.UpdateCallback, null, true);
                break;

            case EmailsS.AttachmentType.JinraiPerchemin:
                GameManager.instance.playerProfil.UpdateSO(null, this.UpdateCallback, null, true);
                break;

            case EmailsS.AttachmentType.ForgeScrap:
                GameManager.instance.playerProfil.UpdateSO(null, this.UpdateCallback, null, true);
                break;
        }
    }

    private void UpdateCallback(object obj, Exception error, object userState)
    {
        // A failed UpdateSO only shows the network error popup, and the reward is not applied.
        if (error == null)
        {
            switch (this.message.attachment.type)
            {
                case EmailsS.AttachmentType.Gems:
                    // Gems are added to the local resource first, then Commit is called with the
                    // Gems tag alone.
                    RessourcesMgr.instance.gems.Provision(this.message.attachment.count);
                    GameManager.instance.playerProfil.Commit(new object[]
                    {
                        new UpdateTag[]
                        {
                            UpdateTag.Gems
                        }
                    }, this.CommitCallback, null, true);
                    break;
                case EmailsS.AttachmentType.BattleMoney:
                    // The reward is added to the in-memory profile before Commit. For example, 120
                    // battle points plus a count of 30 leaves 150 to commit.
                    GameManager.instance.playerProfil.user.battlePoint += this.message.attachment.count;
                    GameManager.instance.playerProfil.Commit(new object[]
                    {
                        new UpdateTag[]
                        {
                            UpdateTag.BattlePoint
                        }
                    }, this.CommitCallback, null, true);
                    break;
                case EmailsS.AttachmentType.Weapon:
                    break;
                case EmailsS.AttachmentType.Shield:
                    break;
                case EmailsS.AttachmentType.Spirit:
                    break;
                case EmailsS.AttachmentType.Energy:
                    // A full energy bar leaves the reward unclaimed: an information popup is shown
                    // and the message stays.
                    if (EnergyMgr.instance.Full)
                    {
                        PopUpManager.Instance.Show(PopUpManager.PopUpType.Information, TranslationManager.GetTranslationStatic("PopUpEnergyFull", "PopUpMisc", string.Empty, new string[0]), TranslationManager.GetTranslationStatic("Energy", "Currency", string.Empty, new string[0]), string.Empty, null, null, true);
                    }
                    else
                    {
                        // AddEnergy reports to CommitCallback, which deletes the message once it
                        // succeeds.
                        EnergyMgr.instance.AddEnergy(this.message.attachment.count, this.CommitCallback);
                    }
                    break;
                case EmailsS.AttachmentType.PassiveBonus:
                    // ProvisionBonus has already granted the bonuses, so its success only needs
                    // the message removed.
                    this.Delete();
                    break;

                case EmailsS.AttachmentType.SpiritRune:
                case EmailsS.AttachmentType.Runes:
                    // SetRunes gets the rune id and count from the attachment before the Runes
                    // field is committed.
                    GameManager.instance.playerProfil.SetRunes(new SpiritRune { id = this.message.attachment.attachmentId, count = this.message.attachment.count });
                    GameManager.instance.playerProfil.Commit(new object[]
                    {
                        new UpdateTag[]
                        {
                            UpdateTag.Runes
                        }
                    }, this.CommitCallback, null, true);
                    break;

                case EmailsS.AttachmentType.JinraiPerchemin:
                    GameManager.instance.playerProfil.user.jinraiParchment += this.message.attachment.count;
                    GameManager.instance.playerProfil.Commit(new object[]
                    {
                        new UpdateTag[]
                        {
                            UpdateTag.JinraiParchment
                        }
                    }, this.CommitCallback, null, true);
                    break;

                case EmailsS.AttachmentType.ForgeScrap:
                    GameManager.instance.playerProfil.user.forgeScrap += this.message.attachment.count;
                    GameManager.instance.playerProfil.Commit(new object[]
                    {
                        new UpdateTag[]
                        {
                            UpdateTag.ForgeScrap
                        }
                    }, this.CommitCallback, null, true);
                    break;
                    
                case EmailsS.AttachmentType.None:
                    break;
                default:
                    break;
            }
        }
        else
        {
            PopUpManager.Instance.Show(PopUpManager.PopUpType.Information, TranslationManager.GetTranslationStatic("TryLaterMessage", "Errors", string.Empty, new string[0]), TranslationManager.GetTranslationStatic("NetworkErrorTitle", "Errors", string.Empty, new string[0]), string.Empty, null, null, true);
        }
    }

    private void CommitCallback(object obj, Exception error, object userState)
    {
        // Re-enabled on both outcomes, so a failed commit can be retried from the same row.
        this.actionButton.interactable = true;
        if (error == null)
        {
            // Deleting removes the message from the inbox data and destroys this row.
            this.Delete();
        }
        else
        {
            PopUpManager.Instance.Show(PopUpManager.PopUpType.Information, TranslationManager.GetTranslationStatic("TryLaterMessage", "Errors", string.Empty, new string[0]), TranslationManager.GetTranslationStatic("NetworkErrorTitle", "Errors", string.Empty, new string[0]), string.Empty, null, null, true);
        }
    }
}
