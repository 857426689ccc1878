using System;
using System.Collections.Generic;

/// <summary>
/// A set of records kept in a list field of the subclass.
/// </summary>
[Serializable]
public abstract class MultiItemSO : BaseSO
{
    /// <summary>
    /// The name the designer shows for the set; empty, it shows the asset's name.
    /// </summary>
    public string FILE_NAME = string.Empty;

    public abstract void Add(BaseC item);

    public abstract void Remove(BaseC item);

    public T GetFromId<T>(List<T> list, int id) where T : BaseC
    {
        return list.Find(item => item.id == id);
    }

    /// <summary>
    /// The record flagged isDefault, or null.
    /// </summary>
    public T GetDefault<T>(List<T> list) where T : BaseC
    {
        return list.Find(item => item.isDefault);
    }

    /// <summary>
    /// An id that no record of the list has: one more than the highest.
    /// </summary>
    public int GetUnicId<T>(List<T> list) where T : BaseC
    {
        int id = 0;
        foreach (T item in list)
        {
            if (item.id >= id)
            {
                id = item.id + 1;
            }
        }
        return id;
    }
}
