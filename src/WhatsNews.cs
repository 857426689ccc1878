using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The news from the server ("WhatsNews"), and whether the player lets them show today.
/// </summary>
[Serializable]
public class WhatsNews : MultiItemSO
{
    private const string HiddenDayKey = "WhatsNewsHiddenDay";

    public List<WhatsNew> list = new List<WhatsNew>();
    public bool canShow;

    public override void Add(BaseC item)
    {
        list.Add((WhatsNew)item);
    }

    public override void Remove(BaseC item)
    {
        list.Remove((WhatsNew)item);
    }

    /// <summary>
    /// The news may show unless the player hid them today.
    /// </summary>
    public void CheckCanShow()
    {
        canShow = PlayerPrefs.GetString(HiddenDayKey) != DateTime.Today.ToString("yyyy-MM-dd");
    }

    /// <summary>
    /// The player closed the news asking not to see them again today.
    /// </summary>
    public void DontShowAgainToday()
    {
        PlayerPrefs.SetString(HiddenDayKey, DateTime.Today.ToString("yyyy-MM-dd"));
        canShow = false;
    }

    public override void UpdateSO(object[] param, Action<object, Exception, object> callback, object userState, bool displayLoader = true)
    {
        RestIO.instance.Request<WhatsNew[]>("WhatsNews", "GetWhatsNews", GameManager.instance.playerProfil.user.userId,
            new Action<object, Exception, object>[] { UpdateSOCallback, callback }, userState, displayLoader, true, RestIO.RESTMethod.GET);
    }

    private void UpdateSOCallback(object obj, Exception error, object userState)
    {
        WhatsNew[] news = obj as WhatsNew[];
        if (error != null || news == null)
        {
            Debug.LogWarning("News not updated : " + (error != null ? error.Message : "no answer"));
            return;
        }
        list = new List<WhatsNew>(news);
    }
}
