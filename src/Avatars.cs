using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player avatars.
/// </summary>
[Serializable]
public class Avatars : MultiItemSO
{
    public List<AvatarC> list = new List<AvatarC>();

    public override void Add(BaseC item)
    {
        list.Add((AvatarC)item);
    }

    public override void Remove(BaseC item)
    {
        list.Remove((AvatarC)item);
    }

    /// <summary>
    /// The avatar's picture, or null for an unknown id.
    /// </summary>
    public Sprite GetFromId(int id)
    {
        AvatarC avatar = GetFromId(list, id);
        return avatar == null ? null : avatar.Icon;
    }
}
