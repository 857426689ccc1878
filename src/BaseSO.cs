using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// A data asset of the game. Server-backed sets override UpdateSO and Commit; every set can be
/// saved to and restored from the device through SaveManager.
/// </summary>
[Serializable]
public abstract class BaseSO : ScriptableObject
{
    /// <summary>
    /// Fetches the set; a set with no server side answers at once with itself.
    /// </summary>
    public virtual void UpdateSO(object[] param, Action<object, Exception, object> callback, object userState, bool displayLoader = true)
    {
        if (callback != null)
        {
            callback(this, null, userState);
        }
    }

    public void UpdateSO(object[] param, Action<object, Exception, object> callback)
    {
        UpdateSO(param, callback, null);
    }

    /// <summary>
    /// Sends the set; a set with no server side answers at once with itself.
    /// </summary>
    public virtual void Commit(object[] param, Action<object, Exception, object> callback = null, object userState = null, bool displayLoader = true)
    {
        if (callback != null)
        {
            callback(this, null, userState);
        }
    }

    public void Commit()
    {
        Commit(null);
    }

    public void Save(bool displayLoader, Action<SaveManager.SaveStatus, string, object> callback = null, object userState = null)
    {
        SaveManager.instance.Save(this, displayLoader, callback, userState);
    }

    public void Restore(bool displayLoader, Action<SaveManager.SaveStatus, string, object> callback = null, object userState = null)
    {
        SaveManager.instance.Restore(this, displayLoader, callback, userState);
    }

    /// <summary>
    /// Copies the data fields of a set of the same type into this one.
    /// </summary>
    protected virtual void RestoreSet(object so)
    {
        if (so == null || so.GetType() != GetType())
        {
            return;
        }
        foreach (FieldInfo field in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (typeof(BaseSO).IsAssignableFrom(field.DeclaringType) && !field.IsDefined(typeof(NonSerializedAttribute), false))
            {
                field.SetValue(this, field.GetValue(so));
            }
        }
    }

    public virtual byte[] SerializeSet()
    {
        return this.ObjectToByteArray();
    }

    public virtual void DeserializeSet(byte[] data)
    {
        RestoreSet(data.ByteArrayToObject());
    }
}
