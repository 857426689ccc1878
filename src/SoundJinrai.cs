/*
 * Tags a clip with a Jinrai track; lookups use the first match.
 */
using System;using UnityEngine;

[Serializable]
public class SoundJinrai : Sound
{
	public SoundManager.JinraiSound track;
}
