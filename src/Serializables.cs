/*
 * Serializable data records for the game's API: boss events, connections, daily rewards, emails,
 * smithing, and a user's equipments, jinrais, passive bonuses, spirits and spirit skins. Most are
 * plain fields marked [Serializable] so Unity's serializer can read and write them, and a few
 * derive from BaseC. DailyRewardsS turns itself into a DailyReward. EmailsS carries an Attachment
 * whose GetIcon finds a sprite through the GameManager singleton's currency and item catalogues.
 */
using System;
using UnityEngine;
using BKComparison;
using UnityEngine.SceneManagement;


#region API
/// <summary>
/// Boss event record whose life values and date window are stored as received; nothing here keeps
/// currentLife within maxLife or checks isOpen against startDate and endDate.
/// </summary>
[Serializable]
public class BossEventsS
{
    public int id;
    public int eventTypeId;
    public int spiritId;
    public int spiritSkinId;
    public int maxLife;
    public int currentLife;
    public DateTime startDate;
    public DateTime endDate;
    public bool isOpen;
}

[Serializable]
public class ConnectionS
{
    public int userId;
    public DateTime lastPing;
    public string GmcId;
    public string version;
}
[Serializable]
public class DailyRewardsS
{
    public int id;
    public EmailsS.AttachmentType type;
    public int objectId;
    public int step;
    public int count;

    /// <summary>
    /// Copies every field one to one into a new DailyReward and leaves this object unchanged; a
    /// field added to this class is dropped unless it is also added to this initializer.
    /// </summary>
    public DailyReward Convert()
    {
        return new DailyReward()
        {
            id = this.id,
            type = this.type,
            objectId = this.objectId,
            step = this.step,
            count = this.count,
        };
    }
}

[Serializable]
public class EmailsS : BaseC
{
    /// <summary>
    /// Members have no explicit values, so they are numbered from 0 in declaration order
    /// (FriendInvitation 0 through BossReward 8); inserting or reordering members shifts the
    /// numbers of those after it.
    /// </summary>
    public enum MessageType
    {
        FriendInvitation,
        FriendMessage,
        FriendGift,
        Gift,
        AdminMessage,
        Duel,
        InvitationAccepted,
        InventoryFull,
        BossReward
    };

    /// <summary>
    /// Values are explicit and not in declaration order, for example Money is 0 and Gems is 4, so
    /// reordering members is harmless but changing a number changes which member an existing
    /// numeric value maps to.
    /// </summary>
    public enum AttachmentType
    {
        Gems = 4,
        Money = 0,
        BattleMoney = 1,
        Weapon = 12,
        Shield = 13,
        Spirit = 100,
        Player = 200,
        Energy = 2,
        Chest = 9,
        None = 15,
        PassiveBonus = 6,
        SpiritRune = 3,
        JinraiPerchemin = 5,
        ForgeScrap = 16,
        Runes = 20,
    };

    //Database
    public int type;
    public int senderId;
    public int destinationId;
    public string subject;
    public string message;
    public string link;
    public DateTime expiration;
    public DateTime currentDate; //serv

    //attachement
    public Attachment attachment;
    /// <summary>
    /// Describes one attachment: type decides whether attachmentId is read as a weapon, shield,
    /// spirit, chest or passive bonus id, while count and other are carried along and not used by
    /// GetIcon.
    /// </summary>
    [Serializable]
    public class Attachment
    {
        public AttachmentType type;
        public int attachmentId;
        public int count;
        public string other;

        /// <summary>
        /// Currency-like types map straight to a currency icon, with Money and BattleMoney both
        /// giving the Gold icon; item types look up attachmentId in the matching GameManager
        /// catalogue. A failed lookup breaks out of the switch, as do None and any unlisted value,
        /// so the result is null and callers must handle a missing sprite.
        /// </summary>
        public Sprite GetIcon()
        {
            switch (type)
            {
                case AttachmentType.Gems: return GameManager.instance.currencies.GetIcon(Currencies.Currency.Gems);
                case AttachmentType.Money: return GameManager.instance.currencies.GetIcon(Currencies.Currency.Gold);
                case AttachmentType.BattleMoney: return GameManager.instance.currencies.GetIcon(Currencies.Currency.Gold);
                case AttachmentType.Weapon:
                    Equipment w = GameManager.instance.weapons.GetFromId(attachmentId);
                    if (w != null)
                        return w.Icon;
                    break;

                case AttachmentType.Shield:
                    Equipment s = GameManager.instance.shields.GetFromId(attachmentId);
                    if (s != null)
                        return s.Icon;
                    break;

                case AttachmentType.Spirit: Spirit p = GameManager.instance.spirits.GetFromId(attachmentId);
                    if (p != null)
                        return p.GetAvatar(string.Empty);
                    break;

                case AttachmentType.Energy: return GameManager.instance.currencies.GetIcon(Currencies.Currency.Energy);

                // A chest gives its skin's sprite only when both the chest and its Skin exist; if
                // either is null the case falls through to return null.
                case AttachmentType.Chest:
                    Chest c = GameManager.instance.chests.GetFromId(attachmentId);
                    if (c != null)
                    {
                        ChestSkin ss = c.Skin;
                        if (ss != null)
                        {
                            return ss.Skin;
                        }
                    }
                    break;

                case AttachmentType.PassiveBonus:
                    PassiveBonus pb = GameManager.instance.passiveBonuses.GetFromId(attachmentId);
                    if (pb != null)
                    {
                        return pb.icon;
                    }
                    break;

                case AttachmentType.SpiritRune:
                    return GameManager.instance.currencies.GetIcon(Currencies.Currency.SpiritRune);

                case AttachmentType.JinraiPerchemin:
                    return GameManager.instance.currencies.GetIcon(Currencies.Currency.JinraiParchment);

                case AttachmentType.ForgeScrap:
                    return GameManager.instance.currencies.GetIcon(Currencies.Currency.ForgeScrap);

                case AttachmentType.Runes:
                    return GameManager.instance.currencies.GetIcon(Currencies.Currency.SpiritRune);
            }

            return null;
        }
    }
    public string attachmentJson;
}

/// <summary>
/// The three forge slots are separate numbered fields, each paired with the endForgingString of the
/// same number, so code that handles one slot must be repeated for each of the three.
/// </summary>
[Serializable]
public class SmithS
{
    public int xp;
    public int buyedBonusPoints;
    public int bonusXpSpendPoints;
    public int bonusForgeSpendPoints;
    public int bonusTimeSpendPoints;
    public ForgeSlot forgeSlot1;
    public ForgeSlot forgeSlot2;
    public ForgeSlot forgeSlot3;
    public int userId;
    public string endForgingString1;
    public string endForgingString2;
    public string endForgingString3;
}

[Serializable]
public class UserDailyRewardsS
{
    public int step;
    public bool taken;
}

[Serializable]
public class UserEquipmentsS
{
    public int id;
    public int equipmentId;
    public int linkedSpirit;
    public int userId;
    public StatModifier modifier;
    public string iteratorForge;
    public bool isNew;
    public int forgedCount;
    public int rarity;
    public bool forging;
}

[Serializable]
public class UserJinraisS
{
    public int id;
    public int jinraiId;
    public int userId;
    public string jinraiTree;
    public int jinraiLevel;
}


[Serializable]
public class UserPassiveBonusS
{
    public int id;
    public int passiveBonusId;
    public int userId;
    public int count;
    public UpdateTag updateTags;
}

[Serializable]
public class UserSpiritSkinS : BaseC
{
    public int spiritSkinId;
    public int userId;
}

/// <summary>
/// Links one user's spirit to its skin, shield, weapon and three jinrai slot ids; the ids are plain
/// ints with no check here that they refer to existing items.
/// </summary>
[Serializable]
public class UserSpiritsS : BaseC
{
    public int userId;

    public int spiritId;
    public int spiritSkinId;
    public int shieldId;
    public int weaponId;

    public int jinraiIdSlot1;
    public int jinraiIdSlot2;
    public int jinraiIdSlot3;
}
#endregion
