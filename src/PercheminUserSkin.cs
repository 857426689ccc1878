/*
 * Serializable record that holds one skin id for each of the seven PercheminSkin parts.
 */
using UnityEngine;

[System.Serializable]
public class PercheminUserSkin : BaseC
{
    public int percheminSheetId;
    public int rollSheetId;
    public int percheminBorderId;
    public int rollBorderId;
    public int rodId;
    public int endSheetId;
    public int endBorderId;
}
