using UnityEngine;

/// <summary>
/// A curve kept as an asset (e.g. slider position to decibels for the sound volumes).
/// </summary>
public class FloatCurve : ScriptableObject
{
    public AnimationCurve curve;
}
