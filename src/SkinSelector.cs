/*
 * Lets the player browse a spirit's skins, see which ones are owned, and apply one. Open reads the
 * spirit being edited and builds a position index: 0 is the spirit's own skin, and i is entry i-1
 * of its skin list. It also records ownership for each skin. Display and UpdateArrows redraw from
 * that index as NextSkin and PreviousSkin move it. Close saves the shown skin unless cancelled;
 * the save runs as two chained server calls, and a failure in either restores the previous-skin
 * image.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class SkinSelector : MonoBehaviour {

	public SpiritSelectorManager spiritSelector;

	public Image previousSkin;
	private Sprite _lastPreviousSkin;
	public Image skin;
	public Image locker;

	public LayoutElementDisplayer displayer;

	public Button leftArrow;
	public Button rightArrow;

	/// <summary>
	/// Position 0 is the default skin, and positions 1 to Count map to
	/// _currentSpiritSkins[index-1].
	/// </summary>
	private	int _currentSkinIndex = 0;

	public Button buySkin;
	public Text skinCost;
	public Button applySkin;

	private Spirit _currentSpirit;
	private UserSpirit _currentUserSpirit;

	private List<SpiritSkin> _currentSpiritSkins;
	/// <summary>
	/// Runs parallel to _currentSpiritSkins and is true where the user owns that skin.
	/// </summary>
	private bool[] _availableSkins;

	public void Open()
	{
		if (TutorialManager.IsPresent)
		{
			// During the tutorial the panel is not filled and keeps whatever state it had before.
			return;
		}

		_currentSpirit = spiritSelector.currentItemEdit.spirit;
		_currentUserSpirit = spiritSelector.currentItemEdit.userSpirit;
		_currentSpiritSkins = GameManager.instance.spiritSkins.GetSpiritSkins(_currentSpirit.id, true);
		if (_currentUserSpirit == null)
			_currentSkinIndex = -1;
		else
			_currentSkinIndex = _currentSpiritSkins.FindIndex(skins => { return skins.id == _currentUserSpirit.selectedSkin; });
		// Shifts the value onto the position scale. No user spirit (-1) lands on 0, the default
		// skin, and so does a selected id that is not in the list, since FindIndex gives -1. A
		// match at list entry 2 gives position 3.
		_currentSkinIndex++;
		_availableSkins = new bool[_currentSpiritSkins.Count];
		for (int i = 0; i < _currentSpiritSkins.Count; i++) {
			// Ownership is found by a linear search of the user's skins for each spirit skin id.
			_availableSkins[i] = GameManager.instance.userSpiritSkins.list.Find(uSS => { return uSS.spiritSkinId == _currentSpiritSkins[i].id; }) != null;
		}

		UpdateArrows();
		Display();
	}

	private void Display()
	{
		if (_currentSkinIndex == 0)
		{
			skin.sprite = _currentSpirit.GetSkin();
			locker.enabled = false;
			buySkin.gameObject.SetActive(false);
			applySkin.gameObject.SetActive(true);
		}
		else
		{
			skin.sprite = _currentSpiritSkins[_currentSkinIndex - 1].Skin;
			// A locked skin shows the buy button in place of the apply button.
			locker.enabled = !_availableSkins[_currentSkinIndex - 1];
			buySkin.gameObject.SetActive(locker.enabled);
			applySkin.gameObject.SetActive(!locker.enabled);
		}
	}

	public void OnGetCurrentSkin()
	{
		MenusNavigator.ChangeStateAsyncStatic(MenuHolder.Menus.Shop, ShopManager.RequestSkinsTab, null);
	}

	private void UpdateArrows()
	{
		leftArrow.interactable = true;
		rightArrow.interactable = true;

		if (_currentSkinIndex == 0)
		{
			leftArrow.interactable = false;
		}

		// The arrows are what bounds the index: left is disabled at 0 and right at Count. NextSkin
		// and PreviousSkin themselves do no range check.
		if (_currentSkinIndex == _currentSpiritSkins.Count)
		{
			rightArrow.interactable = false;
		}
	}

	public void NextSkin()
	{
		_currentSkinIndex++;
		Display();
		UpdateArrows();
	}

	public void PreviousSkin()
	{
		_currentSkinIndex--;
		Display();
		UpdateArrows();
	}

	private void SaveCurrentSkin()
	{
		// Only the default skin or an owned skin is saved. newId stays -1 for the default skin.
		if (_currentSkinIndex == 0 || (_currentSkinIndex != 0 && _availableSkins[_currentSkinIndex - 1])) {
			int newId = -1;
			if (_currentSkinIndex != 0)
				newId = _currentSpiritSkins[_currentSkinIndex-1].id;
			// Nothing is sent when there is no user spirit or the choice is unchanged. The preview
			// image is swapped before the call, and either callback puts it back on error.
			if (_currentUserSpirit != null && newId != _currentUserSpirit.selectedSkin) {
				_lastPreviousSkin = previousSkin.sprite;
				previousSkin.sprite = skin.sprite;
				// newId travels as userState and is read back in OnUserSpiritUpdated.
				GameManager.instance.userSpirits.UpdateSO(null, OnUserSpiritUpdated, newId, true);
			}
		}
	}

	public void Close(bool cancel)
	{
		if (!cancel)
		{
			SaveCurrentSkin();
		}

		// The displayer is redrawn whether or not a save was attempted.
		displayer.Display();
	}

	private void OnUserSpiritUpdated(object obj, Exception error, object userState) {
		if (error == null && _currentUserSpirit != null) {
			// The local user spirit takes the new id only after the update succeeds, and is then
			// committed. The commit callback refreshes the spirit list.
			_currentUserSpirit.selectedSkin = (int)userState;
			GameManager.instance.userSpirits.CommitOne(_currentUserSpirit, OnUserSpiritCommited, true);
		} else {
			previousSkin.sprite = _lastPreviousSkin;
			Debug.LogError("UserSpirit update error : " + error.Message);
		}
	}

	private void OnUserSpiritCommited(object obj, Exception error, object userState) {
		if (error == null) {
			Debug.Log("UserSpirit updated !");
			spiritSelector.RefreshSpiritList();
		} else {
			previousSkin.sprite = _lastPreviousSkin;
			Debug.LogError("UserSpirit commit error : " + error.Message);
		}
	}

	private void OnDestroy()
	{
		spiritSelector = null;
		previousSkin = null;
		_lastPreviousSkin = null;
		skin = null;
		locker = null;
		displayer = null;
		leftArrow = null;
		rightArrow = null;
		buySkin = null;
		skinCost = null;
		applySkin = null;
		_currentSpirit = null;
		_currentUserSpirit = null;
		if (_currentSpiritSkins != null) {
			for (int i = 0; i < _currentSpiritSkins.Count; i++) {
				_currentSpiritSkins[i] = null;
			}
		}
		_currentSpiritSkins = null;
		_availableSkins = null;
	}
}
