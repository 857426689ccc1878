using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The detail view of a spirit in the spirit selector, remembering which equipment slot and
/// which jinrai symbol were last clicked so the panels open on them. A spirit not owned offers
/// its unlock; the skins' page opens on the spirit's skins.
/// </summary>
public class SpiritSelectorDetails : MonoBehaviour
{
    public SpiritSelectorManager spiritManager;
    public Image spiritAvatar;
    public Text spiritName;
    public Button buttonWeapon;
    public Button buttonShield;
    public Button unlockButton;
    public SkinSelector skinSelector;

    public EquipmentType lastEquipmentClick;
    public Symbol.SymbolType lastSymbolClick;

    public void Open(SpiritSelectorItemList item)
    {
        spiritAvatar.sprite = item.spiritAvatar.sprite;
        spiritName.text = item.spiritName.text;
        unlockButton.gameObject.SetActive(item.userSpirit == null);
        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    public void OnUnlockClick()
    {
        spiritManager.currentItemEdit.OnUnlockClick(OnUnlocked);
    }

    private void OnUnlocked(bool success, int sellingCost)
    {
        Open(spiritManager.currentItemEdit);
    }

    public void OnSkinsClick()
    {
        skinSelector.gameObject.SetActive(true);
        skinSelector.Open();
    }

    public void OnEquipmentClick(EquipmentType type)
    {
        lastEquipmentClick = type;
        spiritManager.ChangeState(SpiritSelectorManager.SpiritSelectorState.eEquipmentPanel);
    }
}
