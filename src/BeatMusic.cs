/*
 * Music record: an audio clip with its bpm and start and end delays.
 */
using System;
using UnityEngine;

[Serializable]
public class BeatMusic : BaseC
{
	public AudioClip beatClip;
	public float bpm;
	public float startDelay;
	public float endDelay;
}
