using UnityEngine;

/// <summary>
/// The armory: other menus ask it to show a piece of equipment or to open on a spirit's weapon
/// or shield slot.
/// </summary>
public class EquipmentSelectorManager : MonoBehaviour
{
    private static EquipmentSelectorManager _instance;

    public UserEquipment selectedEquipment;
    public UserSpirit userSpirit;
    public EquipmentType equipmentType;

    private void Awake()
    {
        _instance = this;
    }

    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public static void RequestEquipment(UserEquipment equipment)
    {
        if (_instance != null)
        {
            _instance.selectedEquipment = equipment;
        }
    }

    /// <summary>
    /// False when no armory is loaded.
    /// </summary>
    public static bool RequestOpenPanelWithSpirit(UserSpirit spirit, EquipmentType type)
    {
        if (_instance == null)
        {
            return false;
        }
        _instance.userSpirit = spirit;
        _instance.equipmentType = type;
        _instance.gameObject.SetActive(true);
        return true;
    }
}
