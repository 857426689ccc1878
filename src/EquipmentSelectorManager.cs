using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The armory (Armory menu): a row per spirit with its hammer and shield, the inventory of weapons
/// and shields with their counters, the panel of the equipment shown, the forge and the smith.
/// Other menus ask it to show a piece of equipment or to open on a spirit's weapon or shield slot.
/// </summary>
public class EquipmentSelectorManager : MenuHolder
{
    private static EquipmentSelectorManager _instance;

    public Sprite bonusArrow;
    public Sprite malusArrow;

    public EquipmentSelectorSmith smith;
    public EquipmentSelectorEquipmentDisplayer equipmentDisplayer;
    public EquipmentSelectorSpiritListItem spiritItemPrefab;
    public Transform spiritList;
    public EquipmentSelectorEquipmentItem equipmentItemPrefab;
    public Transform inventory;
    public ElementLimiter weaponLimiter;
    public ElementLimiter shieldLimiter;

    /// <summary>
    /// The spirit whose equipment the one shown is compared with.
    /// </summary>
    public UserSpirit selectedSpirit;

    /// <summary>
    /// A spirit's slot to open on at the next entry (RequestOpenPanelWithSpirit).
    /// </summary>
    public UserSpirit userSpirit;
    public EquipmentType equipmentType;

    private List<EquipmentSelectorSpiritListItem> _spiritItems = new List<EquipmentSelectorSpiritListItem>();
    private List<EquipmentSelectorEquipmentItem> _inventoryItems = new List<EquipmentSelectorEquipmentItem>();

    public override void InitHolder(MenusNavigator navigator)
    {
        base.InitHolder(navigator);
        _instance = this;
        smith.Init(this);
    }

    protected override void OnEnter()
    {
        selectedSpirit = GameManager.instance.userSpirits.GetFromId(GameManager.instance.playerProfil.user.spiritId);
        equipmentDisplayer.Close();
        foreach (UserSpirit spirit in GameManager.instance.userSpirits.list)
        {
            EquipmentSelectorSpiritListItem item = Instantiate(spiritItemPrefab, spiritList);
            item.name = spirit.name;
            item.equipmentManager = this;
            item.userSpirit = spirit;
            item.spirit = GameManager.instance.spirits.GetFromId(spirit.spiritId);
            item.SetupEquipments(equipmentDisplayer);
            item.RefreshItem();
            _spiritItems.Add(item);
        }
        ResetInventory();
        smith.RefreshSmith();

        if (userSpirit != null)
        {
            EquipmentSelectorSpiritListItem item = _spiritItems.Find(i => i.userSpirit == userSpirit);
            if (item != null)
            {
                selectedSpirit = userSpirit;
                item.AnimateSlot(equipmentType);
                equipmentDisplayer.Display(equipmentType == EquipmentType.Weapon ? item.EquipedHammer : item.EquipedShield);
            }
            userSpirit = null;
        }
    }

    protected override void OnUpdate()
    {
    }

    protected override void OnExit()
    {
        equipmentDisplayer.Close();
        foreach (EquipmentSelectorSpiritListItem item in _spiritItems)
        {
            DestroyImmediate(item.gameObject);
        }
        _spiritItems.Clear();
        ClearInventory();
    }

    /// <summary>
    /// Draws the inventory again from the player's weapons and shields, and their counters.
    /// </summary>
    public void ResetInventory()
    {
        ClearInventory();
        foreach (UserEquipments equipments in new[] { GameManager.instance.userWeapons, GameManager.instance.userShields })
        {
            foreach (UserEquipment userEquipment in equipments.list)
            {
                EquipmentSelectorEquipmentItem item = Instantiate(equipmentItemPrefab, inventory);
                item.name = userEquipment.type + userEquipment.id.ToString();
                item.equipmentManager = this;
                item.equipmentDisplayer = equipmentDisplayer;
                item.userEquipment = userEquipment;
                item.equipment = userEquipment.GetEquipment();
                item.equipmentType = userEquipment.type;
                item.RefreshItem(true);
                _inventoryItems.Add(item);
            }
        }
        weaponLimiter.UpdateCapacity();
        shieldLimiter.UpdateCapacity();
        foreach (EquipmentSelectorSpiritListItem item in _spiritItems)
        {
            item.RefreshItem();
        }
    }

    private void ClearInventory()
    {
        foreach (EquipmentSelectorEquipmentItem item in _inventoryItems)
        {
            DestroyImmediate(item.gameObject);
        }
        _inventoryItems.Clear();
    }

    /// <summary>
    /// Shows this equipment of the inventory.
    /// </summary>
    public void OpenAtEquipment(UserEquipment userEquipment)
    {
        EquipmentSelectorEquipmentItem item = _inventoryItems.Find(i => i.userEquipment == userEquipment);
        if (item != null)
        {
            equipmentDisplayer.Display(item);
        }
    }

    /// <summary>
    /// The stats that equipment of this kind and rarity can have.
    /// </summary>
    public List<StatModifierStruct> GetStats(UserEquipment userEquipment)
    {
        return userEquipment.statModifier.GetStatsStruct().FindAll(s => userEquipment.GetModifierRange(s.modifierType).maxRange > 0);
    }

    /// <summary>
    /// The forge pop-up on the equipment shown; the panel shows its stats again once it closes.
    /// </summary>
    public void OpenForge(EquipmentSelectorEquipmentItem item)
    {
        PopUpForge popUp = PopUpManager.Instance.Show(PopUpManager.PopUpType.Forge) as PopUpForge;
        popUp.Display(item, GetStats(item.userEquipment).ToArray());
        popUp.SetCloseCallBack(() => equipmentDisplayer.Display(item));
    }

    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    /// <summary>
    /// Shows a piece of equipment in the armory (once it is the current menu).
    /// </summary>
    public static void RequestEquipment(UserEquipment equipment)
    {
        if (_instance != null)
        {
            _instance.OpenAtEquipment(equipment);
        }
    }

    /// <summary>
    /// Goes to the armory, opened on the spirit's weapon or shield; false when no armory is
    /// loaded.
    /// </summary>
    public static bool RequestOpenPanelWithSpirit(UserSpirit spirit, EquipmentType type)
    {
        if (_instance == null)
        {
            return false;
        }
        _instance.userSpirit = spirit;
        _instance.equipmentType = type;
        return MenusNavigator.ChangeStateStatic(Menus.Armory);
    }
}
