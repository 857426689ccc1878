/*
 * Draws one forge slot card, showing an available, forging or locked tab according to the
 * ForgeSlot state. DisplaySlot stores the slot, looks up the user equipment being forged in the
 * weapon or shield list, and fetches a timer by the slot's name. When the card is enabled on a
 * busy slot, DisplayTimer updates the time left and rush price once per second, then swaps to the
 * retrieve button. Unlocking and early retrieval go through a gem popup, and on success the slot
 * calls back into the EquipmentSelectorSmith given to Init to redraw everything or to run its
 * retrieval coroutine.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class EquipmentSmithSlot : MonoBehaviour {

	private EquipmentSelectorSmith _equipmentSmith;

	private ForgeSlot _forgeSlot;

	private UserEquipment _forgingEquipment;

	[Header("Tabs")]
	public GameObject availableTab;
	public GameObject forgeTab;
	public GameObject lockTab;

	[Header("Available")]
	public Text availableSlotNb;

	[Header("Forge tab")]
	public GameObject timeLeftGO;

	public Button retrieveBtn;
	public Button retrieveSoonerBtn;
	public Image hammerSkin;
	public Image shieldSkin;
	public Text equipmentName;
	public Text forgeIndice;
	public Text retrievePrice;
	public Text timeLeft;

	/// <summary>
	/// Holds the timer looked up by slot name in DisplaySlot. If it is null, no countdown runs and
	/// the card shows the forged view with the retrieve button.
	/// </summary>
	private BKTimer _slotTimer;

	[Header("Lock tab")]
	public Text lockSlotNb;
    public Text unlockTitle;
	public Button unlockButton;
	public Text unlockPrice;

	public void Init(EquipmentSelectorSmith smith) {
		_equipmentSmith = smith;
	}

	public void DisplaySlot(ForgeSlot slot) {
		_forgeSlot = slot;

		availableTab.SetActive(false);
		forgeTab.SetActive(false);

		// lockTab may be left unassigned on a card, hence the null check before hiding it.
		if (lockTab != null) {
			lockTab.SetActive(false);
		}

		string slotName = TranslationManager.GetTranslationStatic("SmithSlotNumber", "Smith").Replace("%slotNb%", slot.slotNumber.ToSpaceString());
		switch (slot.slotState) {
			case ForgeSlot.State.Available:
				availableTab.SetActive(true);
				availableSlotNb.text = slotName;
				retrieveSoonerBtn.enabled = false;
				break;
			case ForgeSlot.State.Busy:
				forgeTab.SetActive(true);
				// Any slot type other than Weapon is looked up in the shield list.
				if (slot.equipmentType == EquipmentType.Weapon) {
					_forgingEquipment = GameManager.instance.userWeapons.GetFromId(slot.forgingEquipmentId);
				} else {
					_forgingEquipment = GameManager.instance.userShields.GetFromId(slot.forgingEquipmentId);
				}

				if (_forgingEquipment != null) {
					Equipment equipment = _forgingEquipment.GetEquipment();
					if(equipment != null) {
						if (equipment.equipmentType == EquipmentType.Weapon) {
							hammerSkin.enabled = true;
							hammerSkin.sprite = equipment.Skin;
							shieldSkin.enabled = false;
						}
						else {
							hammerSkin.enabled = false;
							shieldSkin.sprite = equipment.Skin;
							shieldSkin.enabled = true;
						}

						equipmentName.text = equipment.name;
						// Shows "+3" when the equipment has been forged 3 times, and nothing when
						// it has never been forged.
						forgeIndice.text = (_forgingEquipment.forgedCount > 0) ? "+" + _forgingEquipment.forgedCount : string.Empty;

						// If a timer exists, the card switches to the countdown view and
						// DisplayTimer fills in the texts. Without a timer the forging is treated
						// as finished.
						_slotTimer = BKTimerManager.GetTimer(slot.name);
						if (_slotTimer != null) {
							timeLeftGO.SetActive(true);
							retrieveBtn.gameObject.SetActive(false);
							retrieveSoonerBtn.enabled = true;
						}
						else {
                            DisplayEquipmentForged();
						}
					}
				}
				else {
					Debug.LogError("Forging equipment is null");
				}
				break;
			case ForgeSlot.State.Locked:
				// Slot 3 is unlockable only once slot 2 is no longer locked. Otherwise the unlock
				// button is hidden and the title reads Locked, though the price is still shown.
				bool unlockable = !(slot.slotNumber == 3 && GameManager.instance.smith.forgeSlot2.slotState == ForgeSlot.State.Locked);

				lockTab.SetActive(true);
				lockSlotNb.text = slotName;
				unlockPrice.text = GameManager.instance.smith.GetUnlockPrice(slot.slotNumber).ToSpaceString();
                unlockButton.gameObject.SetActive(unlockable);
                if (unlockable)
                    unlockTitle.text = TranslationManager.GetTranslationStatic("Unlock", "Common");
                else
                    unlockTitle.text = TranslationManager.GetTranslationStatic("Locked", "Common");
				retrieveSoonerBtn.enabled = false;
				break;
		}
	}

	/// <summary>
	/// The countdown starts only for a slot that was displayed as busy.
	/// </summary>
	void OnEnable() {
		if (_forgeSlot != null && _forgeSlot.slotState == ForgeSlot.State.Busy) {
			StartCoroutine(DisplayTimer());
		}
	}

	void OnDisable() {
		if (_forgeSlot != null && _forgeSlot.slotState == ForgeSlot.State.Busy) {
			StopCoroutine(DisplayTimer());
		}
	}
	/// <summary>
	/// Ends at once in the forged view if there is no timer. Otherwise it rewrites the time left
	/// and the rush price each second until the timer reaches zero or goes null, then switches to
	/// the retrieve button.
	/// </summary>
	IEnumerator DisplayTimer() {
		if (_slotTimer == null) {
			DisplayEquipmentForged();
			yield break;
		}
		while (_slotTimer != null && _slotTimer.TimeLeft.TotalSeconds > 0) {
			timeLeft.text = Extension.FormatHHMMSS(_slotTimer.TimeLeft);
			retrievePrice.text = GameManager.instance.smith.GetRetrieveCost(_forgeSlot.slotNumber).ToSpaceString();

			yield return new WaitForSeconds(1f);
		}
		DisplayEquipmentForged();
	}

	/// <summary>
	/// Hides the countdown and the rush button and shows the plain retrieve button.
	/// </summary>
	void DisplayEquipmentForged() {
		timeLeftGO.SetActive(false);
		retrieveBtn.gameObject.SetActive(true);
		retrieveSoonerBtn.enabled = false;
	}

	/// <summary>
	/// Only opens the gem popup priced by GetUnlockPrice. The slot is unlocked in
	/// UnlockSlot_OnExchange after a successful exchange.
	/// </summary>
	public void UnlockSlot() {
		if (_forgeSlot != null) {
			PopUpUseRessources popUp = (PopUpUseRessources)PopUpManager.Instance.Show(PopUpManager.PopUpType.UseRessources,
			                                 				        TranslationManager.GetTranslationStatic("UnlockSlot", "Smith").Replace("%slotNb%", _forgeSlot.slotNumber.ToSpaceString()),
			                                 				        TranslationManager.GetTranslationStatic("SmithSlotNumber", "Smith").Replace("%slotNb%", _forgeSlot.slotNumber.ToSpaceString()));
			popUp.SetMissingRessources(GameManager.instance.smith.GetUnlockPrice(_forgeSlot.slotNumber), Currencies.Currency.Gems);
			popUp.OnExchange += UnlockSlot_OnExchange;
		}
	}

	/// <summary>
	/// Refreshes all three slots, not just this one, because whether slot 3 is unlockable depends
	/// on slot 2's state.
	/// </summary>
	void UnlockSlot_OnExchange (bool success, int ressourceCount, Currencies.Currency currencyType) {
		if (!success)
			return;

		GameManager.instance.smith.UnlockSlot(_forgeSlot.slotNumber);
		_equipmentSmith.RefreshSmith();
	}

	/// <summary>
	/// First refuses with a popup if the inventory matching the equipment's type is full. If
	/// RetrieveEquipment(slot, false) succeeds, a success popup runs RetrieveSlot_OnForged when
	/// closed. Otherwise the player is offered early retrieval for GetRetrieveCost gems, and during
	/// the Forge tutorial the tutorial moves to its IdleState step.
	/// </summary>
	public void Retrieve () {
		if (_forgingEquipment != null) {
			if ((_forgingEquipment.type == EquipmentType.Weapon && GameManager.instance.userWeapons.IsInventoryFull) || (_forgingEquipment.type == EquipmentType.Shield && GameManager.instance.userShields.IsInventoryFull)) {
				PopUpManager.Instance.Show(PopUpManager.PopUpType.Information, TranslationManager.GetTranslationStatic("EquipmentInventoryFullMessage", "Emails"), TranslationManager.GetTranslationStatic("InventoryFullTitle", "Emails"));
				return;
			}

			if (GameManager.instance.smith.RetrieveEquipment(_forgeSlot.slotNumber, false)) {
				PopUpInfo popUp = (PopUpInfo)PopUpManager.Instance.Show(PopUpManager.PopUpType.Information,
				                                        TranslationManager.GetTranslationStatic("EquipmentWellForged", "Smith"),
				                                        TranslationManager.GetTranslationStatic("SmithSlotNumber", "Smith").Replace("%slotNb%", _forgeSlot.slotNumber.ToSpaceString()));
				popUp.SetCloseCallBack(RetrieveSlot_OnForged);
			}
			else {
				if (TutorialManager.TutorialQuestion("Forge")) {
					TutorialManager.TutorialNextStep("IdleState");
				}
				PopUpUseRessources popUp = (PopUpUseRessources)PopUpManager.Instance.Show(PopUpManager.PopUpType.UseRessources,
				                                 				        TranslationManager.GetTranslationStatic("RetrieveSooner", "Smith"),
				                                 				        TranslationManager.GetTranslationStatic("SmithSlotNumber", "Smith").Replace("%slotNb%", _forgeSlot.slotNumber.ToSpaceString()));
				popUp.SetMissingRessources(GameManager.instance.smith.GetRetrieveCost(_forgeSlot.slotNumber), Currencies.Currency.Gems);
				popUp.OnExchange += RetrieveSlot_OnExchange;
			}
		}
		else {
			Debug.LogError("forging equipment is null");
		}
	}

	/// <summary>
	/// The coroutine runs on this slot's component, so Unity stops it if this slot's GameObject is
	/// deactivated. The ForgeReady notification goes out alongside it.
	/// </summary>
	void RetrieveSlot_OnForged () {
		StartCoroutine(_equipmentSmith.RetrieveEquipment(_forgingEquipment));
		MainMenuNotificationManager.NotifyAll(MainMenuNotificationManager.NotificationType.ForgeReady);
	}

	/// <summary>
	/// After a successful payment, retrieval is forced with true. Retrieve is then called again so
	/// the inventory check and success popup run as on a normal retrieval.
	/// </summary>
	void RetrieveSlot_OnExchange (bool success, int ressourceCount, Currencies.Currency currencyType) {
		if (!success)
			return;

		// Retrieve sooner
		GameManager.instance.smith.RetrieveEquipment(_forgeSlot.slotNumber, true);
		Retrieve();
	}
}
