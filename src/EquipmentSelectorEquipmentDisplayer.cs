/*
 * Fills the panel for one armory item and rebuilds its stat rows on every call. Display records
 * the item as current and draws its name, forge count and icon. It then finds what the selected
 * spirit has equipped of the same type, to compare against. Last, it destroys the old stat slots
 * and creates one per stat that the manager reports. OnForgeClick uses current, so Display must
 * run first; Close empties the slots and clears current.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The armory's panel of one equipment: its name and stats, each compared with what the selected
/// spirit has equipped of that kind, and the button that opens the forge on it.
/// </summary>
public class EquipmentSelectorEquipmentDisplayer : MonoBehaviour
{
    public EquipmentSelectorManager equipmentManager;
    public Text equipmentName;
    public Text forgedCount;
    public Image equipmentImage;
    public EquipmentSelectorStatSlot statSlotPrefab;
    public Transform statsParent;
    public Button forgeButton;

    public EquipmentSelectorEquipmentItem current;

    private List<EquipmentSelectorStatSlot> _statSlots = new List<EquipmentSelectorStatSlot>();

    public void Display(EquipmentSelectorEquipmentItem item)
    {
        current = item;
        UserEquipment userEquipment = item.userEquipment;
        equipmentName.text = item.equipment.name;
        forgedCount.text = userEquipment.forgedCount > 0 ? "+" + userEquipment.forgedCount : string.Empty;
        equipmentImage.sprite = item.equipment.Icon;

        List<StatModifierStruct> compareStat = null;
        UserSpirit spirit = equipmentManager.selectedSpirit;
        UserEquipment equipped = spirit == null ? null : (item.equipmentType == EquipmentType.Weapon ? GameManager.instance.userWeapons : GameManager.instance.userShields).GetCurrent(item.equipmentType, spirit);
        // Nothing is compared when no spirit is selected, nothing of that type is equipped, or the
        // shown item is itself the equipped one; the slots then get a null compareStat.
        if (equipped != null && equipped != userEquipment)
        {
            compareStat = equipped.statModifier.GetStatsStruct();
        }

        // Clearing first drops the previous item's rows, so repeated Display calls don't stack
        // slots.
        Clear();
        foreach (StatModifierStruct stat in equipmentManager.GetStats(userEquipment))
        {
            EquipmentSelectorStatSlot slot = Instantiate(statSlotPrefab, statsParent);
            slot.name = stat.modifierType.ToString();
            slot.Display(equipmentManager, stat, userEquipment, compareStat);
            _statSlots.Add(slot);
        }
        forgeButton.interactable = !userEquipment.forging;
        gameObject.SetActive(true);
    }

    public void OnForgeClick()
    {
        equipmentManager.OpenForge(current);
    }

    public void Close()
    {
        Clear();
        current = null;
        gameObject.SetActive(false);
    }

    private void Clear()
    {
        foreach (EquipmentSelectorStatSlot slot in _statSlots)
        {
            DestroyImmediate(slot.gameObject);
        }
        _statSlots.Clear();
    }
}
