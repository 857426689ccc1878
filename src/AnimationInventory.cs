/*
 * Serializable data record holding ids for a user spirit, spirit size, animation and jinRai, an
 * action and selection indices.
 */
using System;
using UnityEngine;

[Serializable]
public class AnimationInventory : BaseC
{
	public int userSpiritId;
	public int spiritSizeId;
	public int animationId;
	public int jinRaiId;
	public SpiritAnimation.Actions action;
	public int spiritSizeSelectedIndex;	
	public int spiritSelectedIndex;
	public int animationSelectedIndex;
	public int jinRaiSelectedIndex;
}
