/*
 * Holds the skins the player owns in one list that a GetUserSpiritSkins fetch replaces and that
 * AddOrUpdate posts grow one skin at a time. UpdateSO and CommitOne each give RestIO this class's
 * callback, which changes the list, together with the caller's. Both requests rely on the user id
 * in GameManager's profile, so that profile must be loaded first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The skins the player owns, kept in step with the server ("UserSpiritSkins").
/// </summary>
[Serializable]
public class UserSpiritSkins : MultiItemSO
{
    /// <summary>
    /// Each successful fetch assigns a fresh list, so references kept to the previous list go
    /// stale.
    /// </summary>
    public List<UserSpiritSkin> list = new List<UserSpiritSkin>();

    public override void Add(BaseC item)
    {
        // The cast throws InvalidCastException for any BaseC that is not a UserSpiritSkin.
        list.Add((UserSpiritSkin)item);
    }

    public override void Remove(BaseC item)
    {
        list.Remove((UserSpiritSkin)item);
    }

    public int GetUnicId()
    {
        // Passes this class's list to the base helper, so the result depends on the skins
        // currently held.
        return GetUnicId(list);
    }

    public override void UpdateSO(object[] param, Action<object, Exception, object> callback, object userState, bool displayLoader = true)
    {
        RestIO.instance.Request<UserSpiritSkinS[]>("UserSpiritSkins", "GetUserSpiritSkins", GameManager.instance.playerProfil.user.userId,
            new Action<object, Exception, object>[] { UpdateSOCallback, callback }, userState, displayLoader, true, RestIO.RESTMethod.GET);
    }

    private void UpdateSOCallback(object obj, Exception error, object userState)
    {
        UserSpiritSkinS[] skins = obj as UserSpiritSkinS[];
        // A failed request or an answer of another type leaves the list as it was.
        if (error != null || skins == null)
        {
            Debug.LogWarning("User spirit skins not updated : " + (error != null ? error.Message : "no answer"));
            return;
        }
        list = new List<UserSpiritSkin>();
        foreach (UserSpiritSkinS s in skins)
        {
            // Unlike the stored fields, the name is taken from the server's answer itself.
            list.Add(new UserSpiritSkin { id = s.id, name = s.name, spiritSkinId = s.spiritSkinId });
        }
    }

    /// <summary>
    /// Sends one skin; once the server answers it joins the list with the server's id.
    /// </summary>
    public void CommitOne(UserSpiritSkin item, Action<object, Exception, object> callback = null, bool displayLoader = true)
    {
        RestIO.instance.Request<UserSpiritSkinS>("UserSpiritSkins", "AddOrUpdate", item.ConvertForServer(),
            new Action<object, Exception, object>[] { CommitOneCallback, callback }, item, displayLoader, true, RestIO.RESTMethod.POST);
    }

    private void CommitOneCallback(object obj, Exception error, object userState)
    {
        UserSpiritSkinS skin = obj as UserSpiritSkinS;
        if (error == null && skin != null)
        {
            // The user state is the skin passed to CommitOne, so the caller's object receives the
            // server's id.
            UserSpiritSkin item = (UserSpiritSkin)userState;
            item.id = skin.id;
            // Equality decides here, so a skin already held after an update is not listed twice.
            if (!list.Contains(item))
            {
                list.Add(item);
            }
        }
    }
}
