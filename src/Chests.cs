/*
 * Stores chests in a list and finds them by id. RestoreSet takes the other instance's list
 * reference rather than its items one by one.
 */
using System.Collections.Generic;
using UnityEngine;

public class Chests : MultiItemSO {
    public List<Chest> list = new List<Chest>();
    protected override void RestoreSet(object so) {
        Chests obj = (Chests)so;
        list = obj.list;
    }

    public override void Add(BaseC item) {
        list.Add((Chest)item);
    }

    /// <summary>
    /// Returns the first chest with this id, or null when none has it.
    /// </summary>
    public Chest GetFromId(int id) {
        return list.Find(sI => sI.id == id);
    }

    public override void Remove(BaseC item) {
        list.Remove((Chest)item);
    }

    private int[] GetIds() {
        int[] result = new int[list.Count];

        for (int i = 0; i < list.Count; i++) {
            result[i] = (list[i].id);
        }
        return result;
    }

    public override void DeserializeSet(byte[] data) {
        list = (List<Chest>)ObjectSerializer.ByteArrayToObject(data);
    }
}
