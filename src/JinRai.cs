using System;
using UnityEngine;

/// <summary>
/// A JinRai (a special move): its type (JinRaiTypes), doki cost, and the spirit it belongs to
/// (-1: any spirit).
/// </summary>
[Serializable]
public class JinRai : BaseC
{
    public int typeId;
    public int dokiCost;
    public int spiritId = -1;
    public bool available;

    public Sprite icon
    {
        get { return GetObject<Sprite>("icon"); }
    }
}
