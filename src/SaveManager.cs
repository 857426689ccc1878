/*
 * Writes each data set's serialized bytes to its own file under the app's persistent folder and
 * reads them back into the same set. Save and Restore catch any exception and, like a missing
 * file, route every outcome through Report. Report logs failures and then passes status, message
 * and userState to the optional callback.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Keeps data sets on the device, one file per set under Application.persistentDataPath.
/// </summary>
public class SaveManager
{
    public enum SaveStatus
    {
        OK,
        Error
    }

    public static readonly SaveManager instance = new SaveManager();

    /// <summary>
    /// The loader is not shown: the stand-in has no loading view.
    /// </summary>
    public void Save(BaseSO so, bool displayLoader, Action<SaveStatus, string, object> callback = null, object userState = null)
    {
        try
        {
            // Creating the folder first lets the write succeed when the folder is missing; the
            // call does nothing if it already exists.
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllBytes(GetPath(so), so.SerializeSet());
            Report(callback, SaveStatus.OK, string.Empty, userState);
        }
        catch (Exception e)
        {
            Report(callback, SaveStatus.Error, e.Message, userState);
        }
    }

    public void Restore(BaseSO so, bool displayLoader, Action<SaveStatus, string, object> callback = null, object userState = null)
    {
        string path = GetPath(so);
        // A missing file is reported as an Error, not thrown.
        if (!File.Exists(path))
        {
            Report(callback, SaveStatus.Error, "No save for " + so.name, userState);
            return;
        }
        try
        {
            so.DeserializeSet(File.ReadAllBytes(path));
            Report(callback, SaveStatus.OK, string.Empty, userState);
        }
        catch (Exception e)
        {
            Report(callback, SaveStatus.Error, e.Message, userState);
        }
    }

    private static string GetPath(BaseSO so)
    {
        // An unnamed set falls back to its type name, so an unnamed Smith uses Smith.save.
        string name = string.IsNullOrEmpty(so.name) ? so.GetType().Name : so.name;
        return Path.Combine(Application.persistentDataPath, name + ".save");
    }

    private static void Report(Action<SaveStatus, string, object> callback, SaveStatus status, string message, object userState)
    {
        // OK reports carry an empty message and are not logged.
        if (status != SaveStatus.OK)
        {
            Debug.LogWarning("SaveManager : " + message);
        }
        if (callback != null)
        {
            callback(status, message, userState);
        }
    }
}
