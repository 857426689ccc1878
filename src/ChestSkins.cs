/*
 * Keeps chest skins in one list with typed add and remove, serializes the whole list through
 * ObjectSerializer, and finds skins by name or id.
 */
using System.Collections.Generic;

public class ChestSkins : MultiItemSO
{
    public List<ChestSkin> list = new List<ChestSkin>();

    protected override void RestoreSet(object so)
    {
        base.RestoreSet(so);
    }

    public override void Add(BaseC item)
    {
        list.Add((ChestSkin)item);
    }

    public override void Remove(BaseC item)
    {
        list.Remove((ChestSkin)item);
    }

    public override byte[] SerializeSet()
    {
        return ObjectSerializer.ObjectToByteArray(list);
    }

    public override void DeserializeSet(byte[] data)
    {
        list = (List<ChestSkin>)ObjectSerializer.ByteArrayToObject(data);
    }

    /// <summary>
    /// Returns the first skin whose name matches exactly, or null when none does.
    /// </summary>
    public ChestSkin GetChestSkin(string name)
    {
        return list.Find(r => (r.name == name));
    }

    public ChestSkin GetFromId(int id)
    {
        return GetFromId<ChestSkin>(list, id);
    }
}
