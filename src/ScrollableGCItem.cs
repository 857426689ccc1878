/*
 * Grid entry for chest contents. It shows weapons and shields with their stat range and rarity
 * colour, and other rewards with a name and description. An entry whose first parameter is null
 * becomes a category header instead.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ScrollableGCItem : ScrollableItem
{
    [Header("Equipment Description")]
    public Text equipmentNameTxt;
    public GameObject equipmentPanel;
    public Text mainStatTxt;
    public Text powerTxt;
    public Text levelTxt;

    Equipment _refEquipment;
    UserEquipment _lootedEquipment;

    [Header("Other Description")]
    public GameObject descriptionPanel;
    public Text itemNameTxt;
    public Text descriptionTxt;

    [Header("Category")]
    public Image backgroundImg;
    public Sprite categorySprite;
    public Text categoryTxt;
    public LayoutElement layout;
    public Vector2 categorySize;

    /// <summary>
    /// Chest entry cast from the first parameter; it stays unset for headers.
    /// </summary>
    Chest.ChestItem _chestItem;

    /// <summary>
    /// The click callback is not stored here, and OnClick is empty, so these entries never report
    /// clicks.
    /// </summary>
    public override void InitScrollableItem(PopUpScrollable.ScrollableObject scrollableObject, Action<PopUpScrollable.ScrollableObject> onClick)
    {
        this.scrollableObject = scrollableObject;

        // A null first parameter marks a header, whose label text is read from parametters[1].
        if (scrollableObject.parametters[0] != null)
        {
            _chestItem = (Chest.ChestItem)scrollableObject.parametters[0];
            levelTxt.text = string.Empty;
            border.enabled = true;

            // Only weapons and shields carry an Equipment value; every other type takes the plain
            // description path.
            if (_chestItem.type == Chest.ChestItemTypes.Shield || _chestItem.type == Chest.ChestItemTypes.Weapon)
                SetEquipmentDescription(_chestItem.type, (Equipment)_chestItem.value, _chestItem.rarity);
            else
                    SetDescription(_chestItem.type, _chestItem.value);
        }
        else
        {
            // The item image's parent is hidden, and the layout is resized to categorySize so the
            // header takes a different footprint from regular entries.
            skinImage.transform.parent.gameObject.SetActive(false);
            categoryTxt.gameObject.SetActive(true);

            layout.preferredWidth = categorySize.x;
            layout.preferredHeight = categorySize.y;

            categoryTxt.text = (string)scrollableObject.parametters[1];
            backgroundImg.sprite = categorySprite;
        }
    }

    /// <summary>
    /// Shows the description panel and fills the icon, name and text according to the reward type.
    /// </summary>
    public void SetDescription(Chest.ChestItemTypes chestItemType, object itemValue)
    {
        descriptionPanel.SetActive(true);
        equipmentPanel.SetActive(false);

        // Non-equipment rewards always get a white border, whatever their rarity.
        border.color = Color.white;
        // Only these three types write text; any other type leaves the fields as the prefab set
        // them.
        switch (chestItemType)
        {
            case Chest.ChestItemTypes.SpiritRunes:
                skinImage.sprite = GameManager.instance.currencies.GetIcon(Currencies.Currency.SpiritRune);
                itemNameTxt.text = TranslationManager.GetTranslationStatic("Runes","Currency");
                descriptionTxt.text = TranslationManager.GetTranslationStatic("RunesDescription", "Currency");
                break;

            case Chest.ChestItemTypes.PassiveBonus:
                skinImage.sprite = ((PassiveBonus)itemValue).icon;
                itemNameTxt.text = ((PassiveBonus)itemValue).GetTranslatedName();
                descriptionTxt.text = ((PassiveBonus)itemValue).GetTranslatedDescription();
                break;

            case Chest.ChestItemTypes.JinraiParchment:
                skinImage.sprite = GameManager.instance.currencies.GetIcon(Currencies.Currency.JinraiParchment);
                itemNameTxt.text = TranslationManager.GetTranslationStatic("JinraiParchment", "Currency");
                descriptionTxt.text = TranslationManager.GetTranslationStatic("JinraiParchmentDescription", "Currency");
                break;
        }
    }

    /// <summary>
    /// Shows the equipment panel, with its icon, name, rarity-coloured border and the possible main
    /// stat range for that equipment type and rarity.
    /// </summary>
    public void SetEquipmentDescription(Chest.ChestItemTypes chestItemType, Equipment equipment, Rarity rarity)
    {
        equipmentPanel.SetActive(true);
        descriptionPanel.SetActive(false);

        skinImage.sprite = equipment.Icon;
        equipmentNameTxt.text = equipment.Name;
        // The rarity's integer value indexes rarityColors, so that list needs an entry for every
        // Rarity value used.
        border.color = GameManager.instance.rarityColors.list[(int)rarity];

        switch (chestItemType)
        {
            case Chest.ChestItemTypes.Weapon:
                mainStatTxt.text = TranslationManager.GetTranslationStatic("Attack", "Stats");
                StatModifierRange stat = GameManager.instance.weapons.stats.GetModifierRange(equipment.equipmentType, rarity, StatModifier.ModifierType.Attack);
                // Shows the roll range as text, for example "12 - 30".
                powerTxt.text = stat.minRange + " - " + stat.maxRange;
                break;

            case Chest.ChestItemTypes.Shield:
                mainStatTxt.text = TranslationManager.GetTranslationStatic("Defense", "Stats");
                stat = GameManager.instance.weapons.stats.GetModifierRange(equipment.equipmentType, rarity, StatModifier.ModifierType.Defense);
                powerTxt.text = stat.minRange + " - " + stat.maxRange;
                break;
        }
    }

    /// <summary>
    /// Overridden to do nothing, so a click neither calls back nor toggles the border.
    /// </summary>
    public override void OnClick()
    {
        
    }
}
