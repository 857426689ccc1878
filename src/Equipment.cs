/*
 * Equipment item data whose icon and skin sprites load lazily from
 * Equipment/<equipmentType>/<name>, fall back to that type's Default folder, and stay cached until
 * Dispose unloads them.
 */
using System;
using Object = UnityEngine.Object;
using UnityEngine;

[Serializable]
public class Equipment : BaseC
{
	public int		playerLevel;
	public int		playerMaxLevel;
	public int		equipmentLevel;
	public string	description;
	public string	mainStat;
	public EquipmentType	equipmentType;
	public int		price;
	public float	rateLoot;
	public bool		buyed;
	public int		spiritId;
	public bool		linked;

	public int		category;
	public bool		hide;

	[NonSerialized]
	private Sprite	icon;

	[NonSerialized]
	private Sprite	skin;

	/// <summary>
	/// The base constructor runs first; spiritId then starts at -1, matching the id default.
	/// </summary>
	public Equipment(int id) {
		this.id = id;
		playerLevel = 0;
		playerMaxLevel = 0;
		equipmentLevel = 0;
		description = string.Empty;
		price = 0;
		spiritId = -1;
	}

	public Sprite Icon
	{
		get
		{
			// If neither asset exists the field stays null, so each access retries both loads.
			if(icon == null)
				icon = GetObject<Sprite>("Equipment/" + equipmentType.ToString(), "icon");
			if(icon == null)
				icon = GetObject<Sprite>("Equipment/" + equipmentType.ToString(), "Default", "icon");

			return icon;
		}
	}

	public Sprite Skin
	{
		get
		{
			if(skin == null)
				skin = GetObject<Sprite>("Equipment/" + equipmentType.ToString(), "skin");
			if(skin == null)
				skin = GetObject<Sprite>("Equipment/" + equipmentType.ToString(), "Default", "skin");

			return skin;
		}
	}

	/// <summary>
	/// Clearing the fields makes the next Icon or Skin access reload from Resources.
	/// </summary>
	public void Dispose()
	{
		Resources.UnloadAsset(skin);
		skin = null;
		Resources.UnloadAsset(icon);
		icon = null;
	}
}
