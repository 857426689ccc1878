/*
 * Serializable abstract base that carries one AudioClip for derived sound types.
 */
using UnityEngine;

[System.Serializable]
public abstract class Sound
{
	public AudioClip clip;
}
