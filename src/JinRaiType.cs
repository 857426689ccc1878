using UnityEngine;
using System;

[Serializable]
public class JinRaiType : BaseC
{
    public Sprite jinraiMiniatureType;

    public JinRaiCategory category;

    public string unicType;

    public Sprite AffinityIcon
    {
        get
        {
            // Fetched on every access with no caching.
            return GetObject<Sprite>("AffinityIcon");
        }
    }
}
