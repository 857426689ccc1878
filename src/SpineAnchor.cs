/*
 * Serializable anchor position under a named parent bone, optionally tied to a spirit id.
 */
using UnityEngine;

[System.Serializable]
public class SpineAnchor : BaseC
{
    public string parentBone;
    public bool spiritAnchor;
    public int spiritId;
    public Vector3 position;
    public int boneSelectorId;
}
