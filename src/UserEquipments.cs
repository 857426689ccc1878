using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's weapons or shields (equipmentType tells which), kept in step with the server
/// ("UserWeapons" or "UserShields").
/// </summary>
[Serializable]
public class UserEquipments : MultiItemSO, ILimiter
{
    public EquipmentType equipmentType;
    public int inventoryMaxSize = 50;
    public int inventoryMaxCapacity = 100;
    public List<UserEquipment> list = new List<UserEquipment>();

    private string Controller
    {
        get { return equipmentType == EquipmentType.Weapon ? "UserWeapons" : "UserShields"; }
    }

    /// <summary>
    /// The weapons or the shields of the game.
    /// </summary>
    private Equipments Database
    {
        get { return equipmentType == EquipmentType.Weapon ? GameManager.instance.weapons : GameManager.instance.shields; }
    }

    public bool IsInventoryFull
    {
        get { return list.Count >= inventoryMaxSize; }
    }

    public int InventorySize
    {
        get { return list.Count; }
    }

    public int InventoryMaxSize
    {
        get { return inventoryMaxSize; }
    }

    public int InventoryMaxCapacity
    {
        get { return inventoryMaxCapacity; }
    }

    public void AddInventorySize(int size)
    {
        inventoryMaxSize = Mathf.Min(inventoryMaxSize + size, inventoryMaxCapacity);
    }

    public override void Add(BaseC item)
    {
        list.Add((UserEquipment)item);
    }

    public override void Remove(BaseC item)
    {
        list.Remove((UserEquipment)item);
    }

    public UserEquipment GetFromId(int id)
    {
        return GetFromId(list, id);
    }

    public UserEquipment GetDefault()
    {
        return GetDefault(list);
    }

    /// <summary>
    /// What the spirit has equipped of this kind.
    /// </summary>
    public UserEquipment GetCurrent(EquipmentType type, UserSpirit userSpirit)
    {
        return GetFromId(type == EquipmentType.Weapon ? userSpirit.WeaponId : userSpirit.ShieldId);
    }

    public override void UpdateSO(object[] param, Action<object, Exception, object> callback, object userState, bool displayLoader = true)
    {
        RestIO.instance.Request<UserEquipmentsS[]>(Controller, "GetUserEquipments", GameManager.instance.playerProfil.user.userId,
            new Action<object, Exception, object>[] { UpdateSOCallback, callback }, userState, displayLoader, true, RestIO.RESTMethod.GET);
    }

    private void UpdateSOCallback(object obj, Exception error, object userState)
    {
        UserEquipmentsS[] equipments = obj as UserEquipmentsS[];
        if (error != null || equipments == null)
        {
            Debug.LogWarning(Controller + " not updated : " + (error != null ? error.Message : "no answer"));
            return;
        }
        // An equipment already held is updated in place, so those who hold it see the server's values.
        List<UserEquipment> held = list;
        list = new List<UserEquipment>();
        foreach (UserEquipmentsS equipment in equipments)
        {
            list.Add(UserEquipment.FromServer(equipment, equipmentType, Database.GetFromId(equipment.equipmentId), held.Find(e => e.id == equipment.id)));
        }
    }

    /// <summary>
    /// Sends one equipment; the item is the user state, and gets the server's id.
    /// </summary>
    public void CommitOne(UserEquipment item, Action<object, Exception, object> callback = null, bool displayLoader = true)
    {
        RestIO.instance.Request<UserEquipmentsS>(Controller, "AddOrUpdate", item.ConvertForServer(),
            new Action<object, Exception, object>[] { CommitOneCallback, callback }, item, displayLoader, true, RestIO.RESTMethod.POST);
    }

    private void CommitOneCallback(object obj, Exception error, object userState)
    {
        UserEquipmentsS equipment = obj as UserEquipmentsS;
        if (error == null && equipment != null)
        {
            ((UserEquipment)userState).id = equipment.id;
        }
    }

    /// <summary>
    /// A new equipment for the player, with a new id, its stats drawn within the ranges of its
    /// rarity; it is added to the list and sent.
    /// </summary>
    public UserEquipment Loot(Equipment equipment, Rarity rarity, bool displayLoader = true)
    {
        UserEquipment item = new UserEquipment
        {
            id = GetUnicId(list),
            name = equipment.name,
            isDefault = equipment.isDefault,
            equipmentId = equipment.id,
            type = equipmentType,
            rarity = rarity,
            isNew = true
        };
        foreach (StatModifier.ModifierType modifierType in Enum.GetValues(typeof(StatModifier.ModifierType)))
        {
            StatModifierRange range = Database.stats.GetModifierRange(equipment.equipmentType, rarity, modifierType);
            item.statModifier.SetStat(modifierType, UnityEngine.Random.Range(range.minRange, range.maxRange + 1));
        }
        list.Add(item);
        CommitOne(item, null, displayLoader);
        return item;
    }

    /// <summary>
    /// The equipment of this id, looted.
    /// </summary>
    public UserEquipment Loot(int equipmentId, Rarity rarity, bool displayLoader)
    {
        return Loot(Database.GetFromId(equipmentId), rarity, displayLoader);
    }

    /// <summary>
    /// Raises the forged stat by one, up to the top of its rarity's range, and sends the equipment.
    /// </summary>
    public void ForgeEquipmentSlot(UserEquipment item, StatModifier.ModifierType modifierType, StatModifierStruct stat)
    {
        Equipment equipment = Database.GetFromId(item.equipmentId);
        int max = Database.stats.GetModifierRange(equipment.equipmentType, item.rarity, modifierType).maxRange;
        item.statModifier.SetStat(modifierType, Mathf.Min(stat.statValue + 1, max));
        item.forgedCount++;
        CommitOne(item);
    }

    /// <summary>
    /// Gives the default equipment to every spirit whose equipment of this kind is not owned.
    /// </summary>
    public void CheckEquipment()
    {
        UserEquipment defaultItem = GetDefault(list);
        if (defaultItem == null)
        {
            return;
        }
        foreach (UserSpirit userSpirit in GameManager.instance.userSpirits.list)
        {
            int id = equipmentType == EquipmentType.Weapon ? userSpirit.WeaponId : userSpirit.ShieldId;
            if (GetFromId(id) == null)
            {
                if (equipmentType == EquipmentType.Weapon)
                {
                    userSpirit.WeaponId = defaultItem.id;
                }
                else
                {
                    userSpirit.ShieldId = defaultItem.id;
                }
            }
        }
    }

    /// <summary>
    /// Gives each equipment the rarity whose range holds its main stat, sends them, and marks the
    /// profile as regenerated. The callback gets the server's answer.
    /// </summary>
    public void SetUserEquipmentsRarity(Action<object, Exception, object> callback)
    {
        StatModifier.ModifierType mainStat = equipmentType == EquipmentType.Weapon ? StatModifier.ModifierType.Attack : StatModifier.ModifierType.Defense;
        List<UserEquipmentsS> items = new List<UserEquipmentsS>();
        foreach (UserEquipment item in list.FindAll(e => Database.GetFromId(e.equipmentId) != null))
        {
            Equipment equipment = Database.GetFromId(item.equipmentId);
            int value = mainStat == StatModifier.ModifierType.Attack ? item.statModifier.atkModifier : item.statModifier.defModifier;
            foreach (Rarity rarity in Enum.GetValues(typeof(Rarity)))
            {
                StatModifierRange range = Database.stats.GetModifierRange(equipment.equipmentType, rarity, mainStat);
                if (value >= range.minRange && value <= range.maxRange)
                {
                    item.rarity = rarity;
                }
            }
            items.Add(item.ConvertForServer());
        }
        if (equipmentType == EquipmentType.Weapon)
        {
            GameManager.instance.playerProfil.user.regenWeapon = true;
        }
        else
        {
            GameManager.instance.playerProfil.user.regenShield = true;
        }
        GameManager.instance.playerProfil.Commit(new object[] { new UpdateTag[] { UpdateTag.All } }, null, null, false);
        RestIO.instance.Request<UserEquipmentsS[]>(Controller, "AddOrUpdateSeveral", items.ToArray(),
            new Action<object, Exception, object>[] { callback }, null, false, true, RestIO.RESTMethod.POST);
    }
}
