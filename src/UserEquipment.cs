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
    /// The name and the default flag come from the equipment itself.
    /// </summary>
    public static UserEquipment FromServer(UserEquipmentsS s, EquipmentType type, Equipment equipment)
    {
        return new UserEquipment
        {
            id = s.id,
            name = equipment != null ? equipment.name : string.Empty,
            isDefault = equipment != null && equipment.isDefault,
            equipmentId = s.equipmentId,
            type = type,
            rarity = (Rarity)s.rarity,
            statModifier = s.modifier ?? new StatModifier(),
            forging = s.forging,
            isNew = s.isNew,
            forgedCount = s.forgedCount,
            linkedSpirit = s.linkedSpirit,
            iteratorForge = s.iteratorForge
        };
    }
}
