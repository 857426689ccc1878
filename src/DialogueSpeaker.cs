/*
 * Speaker record: skin sprite, display name and named expressions, each with a sprite, position,
 * size and angle.
 */
using System;
using UnityEngine;

[Serializable]
public class DialogueSpeaker : BaseC
{
	[Serializable]
	public class Expression
	{
		public string	name;
		public Sprite	expression;
		public Vector2	position;
		public Vector2	size;
		public float	angle;
	}

	public Sprite speakerSkin;
	public string speakerName = string.Empty;
	/// <summary>
	/// Starts as an empty array rather than null.
	/// </summary>
	public Expression[] expressions = new Expression[0];
}
