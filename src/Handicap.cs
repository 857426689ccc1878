/*
 * Abstract Unity component with duration, offset and kind fields, and an Effect each subclass
 * implements over an object array.
 */
using System;
using UnityEngine;

[System.Serializable]
public abstract class Handicap : MonoBehaviour
{
    [Serializable]
    public enum handicapType
    {
        Folly,
        Distortion,
        Aspiration,
        CancelJinRai
    }
	public float duration;
	public float offset;
	public handicapType typeOfHandicap;
	public abstract void Effect (object[] objects);

}
