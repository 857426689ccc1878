/*
 * Fills an item description panel from a chest result. SetDescription shows the text panel for
 * non-equipment items. SetEquipmentDescription shows the equipment panel for weapons and shields,
 * with the main stat, a max-power marker and an arrow that compares the item with the one the
 * player's current spirit has equipped. Each call switches which of the two panels is visible.
 */
using UnityEngine;
using UnityEngine.UI;


public class MachineItemDescription : MonoBehaviour
{

    #region Public Fields


    [Header("General Description")]
    public Image icon;

    [Header("Equipment Description")]
    public Image borderIcon;
    public Text equipmentNameTxt;
    public GameObject equipmentPanel;
    public Text mainStatTxt;
    public Text powerTxt;
    public Image arrowImg;
    public Text powerDifferenceTxt;
    public GameObject maxPowerObj;
    private Equipment _refEquipment;
    private UserEquipment _lootedEquipment;
    [Header("Other Description")]
    public GameObject descriptionPanel;
    public Text itemNameTxt;
    public Text descriptionTxt;
    public Image spiritRuneBg;
    #endregion

    #region Private Fields

    private Sprite _baseIconBg;
    #endregion

    #region Other Methods

    /// <summary>
    /// The itemValue object is cast to the type that matches chestItemType, so a mismatched value
    /// throws InvalidCastException. The Spirit and JinRai cases leave the icon and texts from the
    /// previous call.
    /// </summary>
    public void SetDescription(Chest.ChestItemTypes chestItemType, object itemValue)
    {
        descriptionPanel.SetActive(true);
        equipmentPanel.SetActive(false);
        borderIcon.color = Color.white;
        spiritRuneBg.enabled = false;

        switch (chestItemType)
        {
            case Chest.ChestItemTypes.SpiritRunes:
                // The rune's spirit is looked up by its id; when it is not found, the icon is left
                // unchanged.
                Spirit spirit = GameManager.instance.spirits.GetFromId(((SpiritRune)itemValue).id);
                if (spirit != null )
                {
                    icon.sprite = spirit.GetAvatar();
                }
                spiritRuneBg.enabled = true;
                // A rune of an unknown spirit is named without the spirit.
                itemNameTxt.text = TranslationManager.GetTranslationStatic("Runes", "Currency") + " " + (spirit != null ? spirit.name : string.Empty);
                descriptionTxt.text = TranslationManager.GetTranslationStatic("RunesDescription", "Currency");
                break;
            case Chest.ChestItemTypes.PassiveBonus:
                icon.sprite = ((PassiveBonus)itemValue).icon;
                itemNameTxt.text = ((PassiveBonus)itemValue).GetTranslatedName();
                descriptionTxt.text = ((PassiveBonus)itemValue).GetTranslatedDescription();
                break;

            case Chest.ChestItemTypes.JinraiParchment:
                icon.sprite = GameManager.instance.currencies.GetIcon(Currencies.Currency.JinraiParchment);
                itemNameTxt.text = TranslationManager.GetTranslationStatic("JinraiParchment", "Currency");
                descriptionTxt.text = TranslationManager.GetTranslationStatic("JinraiParchmentDescription", "Currency");
                break;
            case Chest.ChestItemTypes.Spirit:
                break;
            case Chest.ChestItemTypes.JinRai:
                break;
        }
    }

    /// <summary>
    /// The equipment supplies the icon and name, while the owned copy supplies rarity (an index
    /// into rarityColors) and stat modifiers.
    /// </summary>
    public void SetEquipmentDescription(Chest.ChestItemTypes chestItemType, UserEquipment userEquipment, Equipment equipment)
    {
        equipmentPanel.SetActive(true);
        descriptionPanel.SetActive(false);
        spiritRuneBg.enabled = false;

        icon.sprite = equipment.Icon;
        equipmentNameTxt.text = equipment.Name;
        borderIcon.color = GameManager.instance.rarityColors.list[(int)userEquipment.rarity];

        // Stays 0 for any type other than Weapon or Shield, which hides the arrow; the stat texts
        // are then not updated.
        int powerComparison = 0;
        switch (chestItemType)
        {

            case Chest.ChestItemTypes.Weapon:
                mainStatTxt.text = TranslationManager.GetTranslationStatic("Attack", "Stats");
                powerTxt.text = userEquipment.statModifier.atkModifier.ToString();
                // The max-power marker appears only when the attack modifier equals the top of the
                // range for this equipment type and rarity.
                maxPowerObj.SetActive(GameManager.instance.weapons.stats.GetModifierRange(equipment.equipmentType, userEquipment.rarity, StatModifier.ModifierType.Attack).maxRange == userEquipment.statModifier.atkModifier);
                powerComparison = GetWeaponPowerDifferences(userEquipment);
                break;
            case Chest.ChestItemTypes.Shield:
                mainStatTxt.text = TranslationManager.GetTranslationStatic("Defense", "Stats");
                powerTxt.text = userEquipment.statModifier.defModifier.ToString();
                maxPowerObj.SetActive(GameManager.instance.weapons.stats.GetModifierRange(equipment.equipmentType, userEquipment.rarity, StatModifier.ModifierType.Defense).maxRange == userEquipment.statModifier.defModifier);
                powerComparison = GetShieldPowerDifferences(userEquipment);
                break;
        }

        // Examples: a looted attack of 18 against an equipped 12 gives +6, shown in green with the
        // arrow up as 6; 10 against 12 gives -2, shown in red with the arrow flipped as 2. A
        // difference of 0 hides both.
        if (powerComparison != 0)
        {
            arrowImg.gameObject.SetActive(true);
            powerDifferenceTxt.gameObject.SetActive(true);

            // Better
            if (powerComparison > 0)
            {
                arrowImg.color = powerDifferenceTxt.color = Color.green;
                // Abs() resets any flip from an earlier call before the sign is applied, so
                // repeated calls do not toggle the arrow.
                arrowImg.transform.localScale = arrowImg.transform.localScale.Abs();
                powerDifferenceTxt.text = powerComparison.ToSpaceString();
            }
            // Worst
            else
            {
                arrowImg.color = powerDifferenceTxt.color = Color.red;
                Vector3 arrowLocalScaled = arrowImg.transform.localScale.Abs();
                arrowImg.transform.localScale = new Vector3(arrowLocalScaled.x, -arrowLocalScaled.y, arrowLocalScaled.z);
                powerDifferenceTxt.text = Mathf.Abs(powerComparison).ToSpaceString();
            }
        }
        else
        {
            arrowImg.gameObject.SetActive(false);
            powerDifferenceTxt.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Finds the user spirit matching the profile's spiritId, then the owned weapon with that
    /// spirit's WeaponId, and returns the looted attack minus the equipped attack. It returns 0
    /// when either lookup fails, the same as an equal weapon.
    /// </summary>
    public int GetWeaponPowerDifferences(UserEquipment userWeapon)
    {
        int equipmentComparison = 0;
        UserSpirit userSpirit = GameManager.instance.userSpirits.list.Find(uS => uS.spiritId == GameManager.instance.playerProfil.user.spiritId);
        if (userSpirit != null)
        {
            UserEquipment userEquipment = GameManager.instance.userWeapons.list.Find(uW => uW.id == userSpirit.WeaponId);
            if (userEquipment != null)
            {
                equipmentComparison = userWeapon.statModifier.atkModifier - userEquipment.statModifier.atkModifier;
            }
        }

        return equipmentComparison;
    }

    /// <summary>
    /// Same as the weapon comparison, but uses the spirit's ShieldId, the shield list and the
    /// defense modifiers.
    /// </summary>
    public int GetShieldPowerDifferences(UserEquipment userShield)
    {
        int equipmentComparison = 0;
        UserSpirit userSpirit = GameManager.instance.userSpirits.list.Find(uS => uS.spiritId == GameManager.instance.playerProfil.user.spiritId);
        if (userSpirit != null)
        {
            UserEquipment userEquipment = GameManager.instance.userShields.list.Find(uW => uW.id == userSpirit.ShieldId);
            if (userEquipment != null)
            {
                equipmentComparison = userShield.statModifier.defModifier - userEquipment.statModifier.defModifier;
            }
        }

        return equipmentComparison;
    }

    #endregion
}
