/*
 * Catalogue of passive bonuses in one list, with typed add and remove, serialization of the whole
 * list through ObjectSerializer, lookup by id and a random pick. RestoreSet takes over the other
 * instance's list reference.
 */
using System.Collections.Generic;

public class PassivesBonus : MultiItemSO {
    public List<PassiveBonus> list = new List<PassiveBonus>();

    protected override void RestoreSet(object so) {
        PassivesBonus obj = (PassivesBonus)so;
        list = obj.list;
    }

    public override void Add(BaseC item) {
        list.Add((PassiveBonus)item);
    }

    public override void Remove(BaseC item) {
        list.Remove((PassiveBonus)item);
    }

    private int[] GetIds()
    {
        int[] result = new int[list.Count];

        for (int i = 0; i < list.Count; i++)
        {
            result[i] = (list[i].id);
        }

        return result;
    }

    public PassiveBonus GetRandomPassive()
    {
        // Delegates to the GetRandomItem extension on the list, which decides what an empty list
        // gives.
        return list.GetRandomItem();
    }

    public override byte[] SerializeSet()
    {
        return ObjectSerializer.ObjectToByteArray(list);
    }

    public override void DeserializeSet(byte[] data) {
        list = (List<PassiveBonus>)ObjectSerializer.ByteArrayToObject(data);
    }

    public PassiveBonus GetFromId(int id) {
        return GetFromId<PassiveBonus>(list, id);
    }
}
