/*
 * Credit entry holding an image, text or both; its type defaults to None.
 */
using System;
using UnityEngine;

[Serializable]
public class CreditElement : BaseC
{
	public Type type = Type.None;
	public Sprite image;
	public string text = string.Empty;

	public enum Type
	{
		TextOnly,
		ImageOnly,
		ImageText,
		None
	};
}
