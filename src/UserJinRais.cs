/*
 * Holds the player's owned JinRais in one list that a GetUserJinrais fetch replaces wholesale and
 * that AddOrUpdate posts grow one entry at a time. UpdateSO and CommitOne each give RestIO two
 * callbacks: this class's own, which changes the list, and the caller's. Both requests use the
 * user id from GameManager's profile, so that profile must be loaded before either is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's JinRais (the codex), kept in step with the server ("UserJinrais").
/// </summary>
[Serializable]
public class UserJinRais : MultiItemSO
{
    /// <summary>
    /// A successful fetch assigns a new list here, so a reference kept to the old list no longer
    /// follows the server.
    /// </summary>
    public List<UserJinRai> list = new List<UserJinRai>();

    public override void Add(BaseC item)
    {
        // The cast throws InvalidCastException for any BaseC that is not a UserJinRai.
        list.Add((UserJinRai)item);
    }

    public override void Remove(BaseC item)
    {
        list.Remove((UserJinRai)item);
    }

    public override void UpdateSO(object[] param, Action<object, Exception, object> callback, object userState, bool displayLoader = true)
    {
        RestIO.instance.Request<UserJinraisS[]>("UserJinrais", "GetUserJinrais", GameManager.instance.playerProfil.user.userId,
            new Action<object, Exception, object>[] { UpdateSOCallback, callback }, userState, displayLoader, true, RestIO.RESTMethod.GET);
    }

    private void UpdateSOCallback(object obj, Exception error, object userState)
    {
        UserJinraisS[] jinrais = obj as UserJinraisS[];
        // On an error, or a reply that is not a UserJinraisS array, the current list is kept
        // unchanged.
        if (error != null || jinrais == null)
        {
            Debug.LogWarning("User jinrais not updated : " + (error != null ? error.Message : "no answer"));
            return;
        }
        list = new List<UserJinRai>();
        foreach (UserJinraisS j in jinrais)
        {
            // The name comes from the game's JinRais set; an id missing there still gives an
            // entry, with an empty name.
            JinRai jinrai = GameManager.instance.JinraisItems.GetFromId(j.jinraiId);
            list.Add(new UserJinRai { id = j.id, jinRaiId = j.jinraiId, level = j.jinraiLevel, jinraiTree = j.jinraiTree, name = jinrai != null ? jinrai.name : string.Empty });
        }
    }

    /// <summary>
    /// Sends one JinRai; once the server answers it joins the list with the server's id.
    /// </summary>
    public void CommitOne(UserJinRai item, Action<object, Exception, object> callback = null, bool displayLoader = true)
    {
        RestIO.instance.Request<UserJinraisS>("UserJinrais", "AddOrUpdate", item.ConvertForServer(),
            new Action<object, Exception, object>[] { CommitOneCallback, callback }, item, displayLoader, true, RestIO.RESTMethod.POST);
    }

    private void CommitOneCallback(object obj, Exception error, object userState)
    {
        UserJinraisS jinrai = obj as UserJinraisS;
        if (error == null && jinrai != null)
        {
            // userState is the UserJinRai given to CommitOne, so that same object takes the
            // server's id.
            UserJinRai item = (UserJinRai)userState;
            item.id = jinrai.id;
            // Contains uses the item's equality, so an item already held, such as an updated
            // JinRai, is not added twice.
            if (!list.Contains(item))
            {
                list.Add(item);
            }
        }
    }
}
