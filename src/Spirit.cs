using System;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// A spirit of the game. Its art is under Spirit/<name>/, a skin's under Spirit/<name>/<skin>/.
/// </summary>
[Serializable]
public class Spirit : BaseC
{
    public int jinraiAffinity;
    public bool isPlayable;
    public bool isAvailable;

    public Sprite GetSkin(string skinName = "")
    {
        return GetSkinObject<Sprite>(skinName, "skin");
    }

    public Sprite GetAvatar(string skinName = "")
    {
        return GetSkinObject<Sprite>(skinName, "avatar");
    }

    /// <summary>
    /// The picture of the spirit at the end of a fight, won or lost.
    /// </summary>
    public Sprite GetEndingPosition(string skinName, bool winner)
    {
        return GetSkinObject<Sprite>(skinName, winner ? "win" : "lose");
    }

    public SkeletonDataAsset GetSkeleton(string skinName)
    {
        return GetSkinObject<SkeletonDataAsset>(skinName, "skeleton");
    }

    public GameObject GetSpiritGo(string skinName)
    {
        return GetSkinObject<GameObject>(skinName, "prefab");
    }

    private T GetSkinObject<T>(string skinName, string fieldName) where T : UnityEngine.Object
    {
        return string.IsNullOrEmpty(skinName) ? GetObject<T>(fieldName) : GetObject<T>("Spirit/" + name, skinName, fieldName);
    }
}
