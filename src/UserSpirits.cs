using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's spirits, kept in step with the server ("UserSpirits").
/// </summary>
[Serializable]
public class UserSpirits : MultiItemSO
{
    public List<UserSpirit> list = new List<UserSpirit>();

    public override void Add(BaseC item)
    {
        list.Add((UserSpirit)item);
    }

    public override void Remove(BaseC item)
    {
        list.Remove((UserSpirit)item);
    }

    /// <summary>
    /// The player's spirit of this kind (a Spirit id, as the profile's spiritId), or null.
    /// </summary>
    public UserSpirit GetFromId(int spiritId)
    {
        return list.Find(s => s.spiritId == spiritId);
    }

    /// <summary>
    /// The spirit that has this weapon or shield equipped, or null.
    /// </summary>
    public UserSpirit GetFromEquipmentId(EquipmentType type, int equipmentId)
    {
        return list.Find(s => (type == EquipmentType.Weapon ? s.WeaponId : s.ShieldId) == equipmentId);
    }

    public override void UpdateSO(object[] param, Action<object, Exception, object> callback, object userState, bool displayLoader = true)
    {
        RestIO.instance.Request<UserSpiritsS[]>("UserSpirits", "GetUserSpirits", GameManager.instance.playerProfil.user.userId,
            new Action<object, Exception, object>[] { UpdateSOCallback, callback }, userState, displayLoader, true, RestIO.RESTMethod.GET);
    }

    private void UpdateSOCallback(object obj, Exception error, object userState)
    {
        UserSpiritsS[] spirits = obj as UserSpiritsS[];
        if (error != null || spirits == null)
        {
            Debug.LogWarning("User spirits not updated : " + (error != null ? error.Message : "no answer"));
            return;
        }
        // A spirit already held is updated in place, so those who hold it see the server's values.
        List<UserSpirit> held = list;
        list = new List<UserSpirit>();
        foreach (UserSpiritsS s in spirits)
        {
            Spirit spirit = GameManager.instance.spirits.GetFromId(s.spiritId);
            UserSpirit userSpirit = held.Find(u => u.id == s.id) ?? new UserSpirit();
            userSpirit.Init(1, spirit != null ? spirit.jinraiAffinity : 0, s.spiritId, s.weaponId, s.shieldId, s.spiritSkinId);
            userSpirit.id = s.id;
            userSpirit.name = s.name;
            userSpirit.jinraiIdSlot1 = s.jinraiIdSlot1;
            userSpirit.jinraiIdSlot2 = s.jinraiIdSlot2;
            userSpirit.jinraiIdSlot3 = s.jinraiIdSlot3;
            list.Add(userSpirit);
        }
    }

    /// <summary>
    /// Sends one spirit; the spirit is the user state, and gets the server's id.
    /// </summary>
    public void CommitOne(UserSpirit item, Action<object, Exception, object> callback, bool displayLoader = true)
    {
        UserSpiritsS spirit = item.ConvertForServer();
        spirit.name = item.name;
        RestIO.instance.Request<UserSpiritsS>("UserSpirits", "AddOrUpdate", spirit,
            new Action<object, Exception, object>[] { CommitOneCallback, callback }, item, displayLoader, true, RestIO.RESTMethod.POST);
    }

    private void CommitOneCallback(object obj, Exception error, object userState)
    {
        UserSpiritsS spirit = obj as UserSpiritsS;
        if (error == null && spirit != null)
        {
            ((UserSpirit)userState).id = spirit.id;
        }
    }
}
