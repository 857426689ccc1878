/*
 * Tags a clip with an FX track; duplicate tracks enable random picks.
 */
using System;using UnityEngine;

[Serializable]
public class SoundFX : Sound
{
	public SoundManager.FXSound track;
}
