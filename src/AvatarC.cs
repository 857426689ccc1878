/*
 * Avatar record whose icon sprite loads from its path once, then stays cached.
 */
using System;
using UnityEngine;

[Serializable]
public class AvatarC : BaseC
{
	[NonSerialized]
	private Sprite icon;

	public bool winnable = false;
	
	public Sprite Icon
	{
		get
		{
			if(icon == null)
				icon = GetPathObject<Sprite>();

			return icon;
		}
	}
}
