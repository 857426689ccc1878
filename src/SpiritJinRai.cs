/*
 * Serializable link of a jinrai id and level to a spirit id.
 */
using UnityEngine;

[System.Serializable]
public class SpiritJinRai : BaseC
{
    public int jinraiId;
    public int jinraiLvl;
    public int spiritId;
}
