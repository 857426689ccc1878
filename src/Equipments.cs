using System;
using System.Collections.Generic;

/// <summary>
/// The weapons or the shields of the game, with their stat ranges.
/// </summary>
[Serializable]
public class Equipments : MultiItemSO
{
    public List<Equipment> list = new List<Equipment>();
    public EquipmentStats stats;

    public override void Add(BaseC item)
    {
        list.Add((Equipment)item);
    }

    public override void Remove(BaseC item)
    {
        list.Remove((Equipment)item);
    }

    public Equipment GetFromId(int id)
    {
        return GetFromId(list, id);
    }
}
