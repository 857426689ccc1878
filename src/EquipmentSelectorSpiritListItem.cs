/*
 * Holds one spirit's row in the equipment selector, with a hammer item and a shield item.
 * SetupEquipments expects equipmentManager and userSpirit to be set already. It links both child
 * items back to this row, to the displayer and to the manager, then fills them from the user's
 * weapon and shield lists. UpdateEquipment reloads one item after a change, and RefreshItem
 * rereads the spirit record to redraw the avatar and both items.
 */
using UnityEngine;
using UnityEngine.UI;

public class EquipmentSelectorSpiritListItem : MonoBehaviour {

	[HideInInspector]
	public EquipmentSelectorManager equipmentManager;
	[HideInInspector]
	public UserSpirit userSpirit;
	[HideInInspector]
	public Spirit spirit;
	
	[Header("Spirit")]
	public Image spiritAvatar;
	public Image spiritBackground;

	[Header("Equipments")]
	public EquipmentSelectorEquipmentItem spiritHammer;
	public EquipmentSelectorEquipmentItem spiritShield;

	public EquipmentSelectorEquipmentItem EquipedHammer { get { return spiritHammer; } }
	public EquipmentSelectorEquipmentItem EquipedShield { get { return spiritShield; } }
	
	bool _init = false;
	
	public void SetupEquipments(EquipmentSelectorEquipmentDisplayer equipmentDisplayer) {
		spiritHammer.spiritItem = this;
		spiritShield.spiritItem = this;
		spiritHammer.equipmentDisplayer = equipmentDisplayer;
		spiritShield.equipmentDisplayer = equipmentDisplayer;
		spiritHammer.equipmentManager = equipmentManager;
		spiritShield.equipmentManager = equipmentManager;
		
		InitEquipment(spiritHammer, EquipmentType.Weapon);
		InitEquipment(spiritShield, EquipmentType.Shield);
	}
	
	/// <summary>
	/// Any type other than Weapon is read from the shield lists. If the spirit's equipped id finds
	/// no user equipment, the list's default is used, so the catalogue lookup and object name below
	/// have an equipment id to read.
	/// </summary>
	void InitEquipment(EquipmentSelectorEquipmentItem equipmentItem, EquipmentType type) {
		if (type == EquipmentType.Weapon) {
			equipmentItem.userEquipment = GameManager.instance.userWeapons.GetFromId(userSpirit.WeaponId);

			if (equipmentItem.userEquipment == null)
				equipmentItem.userEquipment = GameManager.instance.userWeapons.GetDefault();

			equipmentItem.equipment = GameManager.instance.weapons.GetFromId(equipmentItem.userEquipment.equipmentId);
		} else {
			equipmentItem.userEquipment = GameManager.instance.userShields.GetFromId(userSpirit.ShieldId);

			if (equipmentItem.userEquipment == null)
				equipmentItem.userEquipment = GameManager.instance.userShields.GetDefault();

			equipmentItem.equipment = GameManager.instance.shields.GetFromId(equipmentItem.userEquipment.equipmentId);
		}

		equipmentItem.equipmentType = type;
		// Naming the item's GameObject after the catalogue equipment makes each slot identifiable
		// by its equipment in the hierarchy.
		equipmentItem.gameObject.name = equipmentItem.equipment.Name;
		equipmentItem.RefreshItem(true);
	}

	public void UpdateEquipment(EquipmentType type) {
		if (type == EquipmentType.Weapon) {
			InitEquipment(spiritHammer, EquipmentType.Weapon);
		} else {
			InitEquipment(spiritShield, EquipmentType.Shield);
		}
	}
	
	/// <summary>
	/// Returns early if no spirit was assigned. Otherwise it reloads the user spirit by spiritId,
	/// so the avatar uses the currently selected skin rather than the one stored at setup.
	/// </summary>
	public void RefreshItem() {
		if (userSpirit == null)
			return;

		userSpirit = GameManager.instance.userSpirits.GetFromId(userSpirit.spiritId);
		spiritHammer.RefreshItem(false);
		spiritShield.RefreshItem(false);
		spiritAvatar.sprite = spirit.GetAvatar(userSpirit.GetSelectedSkinName());
		_init = true;
	}

	/// <summary>
	/// Only the slot matching the type animates; any non-weapon type falls to the shield.
	/// </summary>
	public void AnimateSlot(EquipmentType type) {
		if (type == EquipmentType.Weapon) {
			spiritHammer.AnimateSelection();
		} else {
			spiritShield.AnimateSelection();
		}
	}

	public void CancelSelectionAnimation() {
		spiritHammer.CancelSelectionAnimation();
		spiritShield.CancelSelectionAnimation();
	}
}
