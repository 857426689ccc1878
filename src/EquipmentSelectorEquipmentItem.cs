using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One weapon or shield in the armory: in the inventory, or on a spirit's row (spiritItem set).
/// A click shows it in the equipment displayer.
/// </summary>
public class EquipmentSelectorEquipmentItem : MonoBehaviour
{
    public EquipmentSelectorSpiritListItem spiritItem;
    public EquipmentSelectorEquipmentDisplayer equipmentDisplayer;
    public EquipmentSelectorManager equipmentManager;

    public UserEquipment userEquipment;
    public Equipment equipment;
    public EquipmentType equipmentType;

    public Image equipmentImage;
    public Image equipmentBorder;
    public Text mainStat;
    public Text forgedCount;
    public GameObject forging;
    public Animator selectionAnimator;

    /// <summary>
    /// Draws the equipment's main stat, forge count and state; full also draws its picture and the
    /// colour of its rarity.
    /// </summary>
    public void RefreshItem(bool full)
    {
        if (full)
        {
            equipmentImage.sprite = equipment.Icon;
            equipmentBorder.color = GameManager.instance.rarityColors.list[(int)userEquipment.rarity];
        }
        mainStat.text = (equipmentType == EquipmentType.Weapon ? userEquipment.statModifier.atkModifier : userEquipment.statModifier.defModifier).ToSpaceString();
        forgedCount.text = userEquipment.forgedCount > 0 ? "+" + userEquipment.forgedCount : string.Empty;
        forging.SetActive(userEquipment.forging);
    }

    public void OnClick()
    {
        if (spiritItem != null)
        {
            equipmentManager.selectedSpirit = spiritItem.userSpirit;
        }
        equipmentDisplayer.Display(this);
    }

    public void AnimateSelection()
    {
        selectionAnimator.SetBool("Selected", true);
    }

    public void CancelSelectionAnimation()
    {
        selectionAnimator.SetBool("Selected", false);
    }
}
