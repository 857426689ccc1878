/*
 * Shows the three forge slots with the smith's level and XP bar, and handles what follows a slot's
 * retrieval. The manager comes in through Init, and Start hands this component to each slot so the
 * slots can call back into RefreshSmith and RetrieveEquipment.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class EquipmentSelectorSmith : MonoBehaviour {

	private EquipmentSelectorManager _equipmentManager;
	
	public EquipmentSmithSlot smithSlot1;
	public EquipmentSmithSlot smithSlot2;
	public EquipmentSmithSlot smithSlot3;
	
	public Image xpFillingBar;
	
	public Text xpPoints;
	public Text smithLvl;
	public Text xpPointFeedBack;
	
	public void Init(EquipmentSelectorManager manager) {
		_equipmentManager = manager;
	}
	
	public void Start() {
		smithSlot1.Init(this);
		smithSlot2.Init(this);
		smithSlot3.Init(this);
	}
	
	public void RefreshSmith() {
		smithSlot1.DisplaySlot(GameManager.instance.smith.forgeSlot1);
		smithSlot2.DisplaySlot(GameManager.instance.smith.forgeSlot2);
		smithSlot3.DisplaySlot(GameManager.instance.smith.forgeSlot3);
		gameObject.SetActive(true);
		
		smithLvl.text = GameManager.instance.smith.smithLevel.Level.ToSpaceString();
		
		// At max level the bar is full and the text reads MAX instead of a current / total XP
		// pair.
		if(GameManager.instance.smith.smithLevel.CheckIsMaxLevel()) {
			xpFillingBar.fillAmount = 1;
			xpPoints.text = "MAX";
		}
		else {
			xpFillingBar.fillAmount = GameManager.instance.smith.smithLevel.GetPercentLvlProgress();
			xpPoints.text = GameManager.instance.smith.smithLevel.GetXpInCurrentLevel().ToString("0")	+ " / "+ GameManager.instance.smith.smithLevel.GetTotalXpInCurrentLevel().ToString("0");
		}
	}
	
	/// <summary>
	/// Started by a slot once its equipment is retrieved. It resets the inventory and waits 0.1 s,
	/// then opens the inventory at that equipment if no slot is still busy, or redraws the forge
	/// otherwise.
	/// </summary>
	public IEnumerator RetrieveEquipment(UserEquipment userEquipment) {
		_equipmentManager.ResetInventory();
		yield return new WaitForSeconds(0.1f);

		if (GameManager.instance.smith.GetBusySlotCount() == 0) {
		    _equipmentManager.OpenAtEquipment(userEquipment);
        }
        else {
            RefreshSmith();
        }

		if (TutorialManager.TutorialQuestion("Forge")) {
			TutorialManager.TutorialNextStep("Retrieve");
		}
	}
}
