using System;

/// <summary>
/// A weapon or shield owned by the player: which equipment it is, its rarity and its rolled stats.
/// </summary>
[Serializable]
public class UserEquipment : BaseC
{
    public int equipmentId;
    public EquipmentType type;
    public Rarity rarity;
    public StatModifier statModifier = new StatModifier();
    public bool forging;
    public bool isNew;
    public int forgedCount;
    public int linkedSpirit;
    public string iteratorForge;

    public UserEquipmentsS ConvertForServer()
    {
        return new UserEquipmentsS
        {
            id = id,
            equipmentId = equipmentId,
            linkedSpirit = linkedSpirit,
            userId = GameManager.instance.playerProfil.user.userId,
            modifier = statModifier,
            iteratorForge = iteratorForge,
            isNew = isNew,
            forgedCount = forgedCount,
            rarity = (int)rarity,
            forging = forging
        };
    }

    /// <summary>
    /// The name and the default flag come from the equipment itself. An item given is filled in
    /// place (one already held), else a new one.
    /// </summary>
    public static UserEquipment FromServer(UserEquipmentsS s, EquipmentType type, Equipment equipment, UserEquipment item = null)
    {
        item = item ?? new UserEquipment();
        item.id = s.id;
        item.name = equipment != null ? equipment.name : string.Empty;
        item.isDefault = equipment != null && equipment.isDefault;
        item.equipmentId = s.equipmentId;
        item.type = type;
        item.rarity = (Rarity)s.rarity;
        item.statModifier = s.modifier ?? new StatModifier();
        item.forging = s.forging;
        item.isNew = s.isNew;
        item.forgedCount = s.forgedCount;
        item.linkedSpirit = s.linkedSpirit;
        item.iteratorForge = s.iteratorForge;
        return item;
    }

    /// <summary>
    /// The weapon or shield of the game that this is.
    /// </summary>
    public Equipment GetEquipment()
    {
        return (type == EquipmentType.Weapon ? GameManager.instance.weapons : GameManager.instance.shields).GetFromId(equipmentId);
    }

    /// <summary>
    /// The range of one stat for this equipment's kind and rarity.
    /// </summary>
    public StatModifierRange GetModifierRange(StatModifier.ModifierType modifierType)
    {
        Equipments equipments = type == EquipmentType.Weapon ? GameManager.instance.weapons : GameManager.instance.shields;
        return equipments.stats.GetModifierRange(type, rarity, modifierType);
    }

    /// <summary>
    /// The scrap that forging one of its stats costs: the smith's price for its rarity, raised by
    /// each forge already made, less the smith's cost bonus.
    /// </summary>
    public int GetForgeCost()
    {
        return GameManager.instance.smith.GetForgeCost(rarity, forgedCount);
    }
}
