/*
 * Tags a music clip with a track that scene changes look up.
 */
using System;
using UnityEngine;

[Serializable]
public class SoundMusic : Sound
{
	public SoundManager.MusicSound track;
}
