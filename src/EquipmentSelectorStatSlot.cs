/*
 * Shows one stat line of an equipment, with a max marker when that stat is at its cap for the
 * equipment's type and rarity. When a comparison list is given, the first entry with the same
 * modifier type decides whether an arrow and difference appear.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class EquipmentSelectorStatSlot : MonoBehaviour {

	EquipmentSelectorManager _equipmentManager;
	
	public Image arrowImg;
	public Image maxStat;
	
	public Text statTxt;
	public Text differenceTxt;
	
	public GameObject comparisonParent;

	private UserEquipment _statEquipment;
	
	public void Display(EquipmentSelectorManager equipmentManager, StatModifierStruct stat, UserEquipment equipment, List<StatModifierStruct> compareStat) {
		_equipmentManager = equipmentManager;
		_statEquipment = equipment;
		statTxt.text = stat.statString;
		maxStat.gameObject.SetActive(stat.IsStatMax(equipment.type, equipment.rarity));
		if (compareStat != null && compareStat.Count > 0) {
			bool found = false;
			for (int i = 0; i < compareStat.Count; i++) {
				if (stat.modifierType == compareStat[i].modifierType) {
					// The difference is the compared value minus the shown one. A shown 15 against
					// a compared 12 gives -3, so a green bonus arrow with "3". A shown 12 against
					// 15 gives 3, so a red malus arrow. Equal values hide the comparison.
					int diff = (compareStat[i].statValue-stat.statValue);
					if (diff < 0) {
						arrowImg.sprite = _equipmentManager.bonusArrow;
						differenceTxt.text = Mathf.Abs(diff).ToSpaceString();
						differenceTxt.color = Color.green;
						comparisonParent.SetActive(true);
					}
					else if (diff > 0) {
						arrowImg.sprite = _equipmentManager.malusArrow;
						differenceTxt.text = Mathf.Abs(diff).ToSpaceString();
						differenceTxt.color = Color.red;
						comparisonParent.SetActive(true);
					}
					else {
						comparisonParent.SetActive(false);
					}
					found = true;
					break;
				}
			}
			
			// No entry with a matching modifier type, a null list or an empty list all hide the
			// comparison.
			if (!found) {
				comparisonParent.SetActive(false);
			}
		}
		else {
		    comparisonParent.SetActive(false);
		}
	}
}
