/*
 * Serializable link between a rank id and a chest pack id, with a raised flag.
 */
using UnityEngine;

[System.Serializable]
public class RankGift : BaseC
{
    public int rankId;
    public int chestPackId;
    public bool raised;
}
