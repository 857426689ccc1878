/// <summary>
/// Kind of equipment; weapons and shields use separate user lists.
/// </summary>
public enum EquipmentType
{
    Weapon,
    Shield
}
