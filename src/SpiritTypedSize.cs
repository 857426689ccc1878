/*
 * Serializable entry holding only a float size factor.
 */
using UnityEngine;

[System.Serializable]
public class SpiritTypedSize : BaseC
{
    public float sizeFactor;
}
