/*
 * Rank skin with a skin range; its icon comes from GetPathObject, falling back to the "icon"
 * object when that returns null.
 */
using UnityEngine;


[System.Serializable]
public class RankSkin : BaseC
{
    public int minSkinRange;
    public int maxSkinRange;
    public bool level;
    public bool endStep;

    public Sprite icon { get { Sprite sprite = GetPathObject<Sprite>(); if ( sprite == null ) { sprite = GetObject<Sprite>( "icon" ); } return sprite; } }
}
