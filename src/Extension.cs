using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Small helpers and extension methods shared by the scripts.
/// </summary>
public static class Extension
{
    public static string storeUrl = "https://play.google.com/store/apps";

    /// <summary>
    /// Opens the store page of the game (appId), or the store itself when appId is null.
    /// </summary>
    public static void OpenAppStorePage(string appId)
    {
        Application.OpenURL(appId == null ? storeUrl : storeUrl + "/details?id=" + appId);
    }

    /// <summary>
    /// "sword" gives "Sword".
    /// </summary>
    public static string UppercaseFirst(string s)
    {
        if (string.IsNullOrEmpty(s))
        {
            return string.Empty;
        }
        return char.ToUpper(s[0]) + s.Substring(1);
    }

    /// <summary>
    /// The last item, or default when the list is empty.
    /// </summary>
    public static T GetLast<T>(this List<T> list)
    {
        return list.Count > 0 ? list[list.Count - 1] : default(T);
    }

    /// <summary>
    /// An item picked at random (UnityEngine.Random), or default when the list is empty.
    /// </summary>
    public static T GetRandomItem<T>(this List<T> list)
    {
        return list.Count > 0 ? list[UnityEngine.Random.Range(0, list.Count)] : default(T);
    }

    public static Player GetAdversary(this Player player)
    {
        return player == Player.Player1 ? Player.Player2 : Player.Player1;
    }

    /// <summary>
    /// The same colour fully transparent.
    /// </summary>
    public static Color SetAlphaZero(this Color color)
    {
        color.a = 0f;
        return color;
    }

    /// <summary>
    /// A time left as days, hours and minutes ("02d 05h 09m"); a time past shows zeros.
    /// </summary>
    public static string FormatDDHHMM(TimeSpan time)
    {
        if (time < TimeSpan.Zero)
        {
            time = TimeSpan.Zero;
        }
        return string.Format("{0:00}d {1:00}h {2:00}m", time.Days, time.Hours, time.Minutes);
    }

    /// <summary>
    /// A time left as hours, minutes and seconds ("05:09:03", hours of whole days included); a
    /// time past shows zeros.
    /// </summary>
    public static string FormatHHMMSS(TimeSpan time)
    {
        if (time < TimeSpan.Zero)
        {
            time = TimeSpan.Zero;
        }
        return string.Format("{0:00}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
    }

    /// <summary>
    /// Whole numbers with their thousands separated by spaces (1234567 gives "1 234 567"); any
    /// other value as its ToString.
    /// </summary>
    public static string ToSpaceString(this object value)
    {
        if (value is int || value is long || value is short || value is uint)
        {
            return ((IFormattable)value).ToString("#,0", new NumberFormatInfo { NumberGroupSeparator = " " });
        }
        return value.ToString();
    }

    /// <summary>
    /// The same colour with alpha a.
    /// </summary>
    public static Color SetAlpha(this Color color, float a)
    {
        color.a = a;
        return color;
    }

    /// <summary>
    /// The components of type T on the transform and all its children, inactive ones included.
    /// </summary>
    public static T[] GetComponentsInAllChildren<T>(this Transform transform)
    {
        return transform.GetComponentsInChildren<T>(true);
    }
}
