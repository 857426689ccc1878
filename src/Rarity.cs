/// <summary>
/// Equipment rarity, from the weakest; EquipmentRarityColors lists one colour per value in this order.
/// </summary>
public enum Rarity
{
    Useless,
    Common,
    Rare,
    Fantastic,
    Legendary
}
