using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The detail view of a spirit in the spirit selector, remembering which equipment slot and
/// which jinrai symbol were last clicked so the panels open on them.
/// </summary>
public class SpiritSelectorDetails : MonoBehaviour
{
    public SpiritSelectorManager spiritManager;
    public Image spiritAvatar;
    public Text spiritName;
    public Button buttonWeapon;
    public Button buttonShield;

    public EquipmentType lastEquipmentClick;
    public Symbol.SymbolType lastSymbolClick;

    public void Open(SpiritSelectorItemList item)
    {
        spiritAvatar.sprite = item.spiritAvatar.sprite;
        spiritName.text = item.spiritName.text;
        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
