/*
 * Tags a UI clip with a track; a None track never plays.
 */
using System;
using UnityEngine;

[Serializable]
public class SoundUI : Sound
{
	public SoundManager.UISounds track;
}
