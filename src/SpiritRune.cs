/*
 * Serializable record pairing a rune id with a count.
 */
using System;
using UnityEngine;

[Serializable]
public class SpiritRune {
	public int id;
	public int count;
}
