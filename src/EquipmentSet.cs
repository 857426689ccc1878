/*
 * Weapon and shield ids plus one stat modifier per rarity; GetStats picks a modifier and GetName
 * translates the name token.
 */
using System;

[Serializable]
public class EquipmentSet : BaseC
{
	public int	weaponID;
	public int	shieldID;
	public StatModifier	uselessStats;
	public StatModifier	commonStats;
	public StatModifier	rareStats;
	public StatModifier	fantasticStats;
	public StatModifier	legendaryStats;

	/// <summary>
	/// A rarity outside the five handled cases returns null.
	/// </summary>
	public StatModifier GetStats(Rarity rarity)
	{
		StatModifier result = null;
		switch(rarity)
		{
		case Rarity.Useless:
			result = uselessStats;
			break;
		case Rarity.Common :
			result = commonStats;
			break;
		case Rarity.Rare :
			result = rareStats;
			break;
		case Rarity.Fantastic :
			result = fantasticStats;
			break;
		case Rarity.Legendary :
			result = legendaryStats;
			break;
		}
		return result;
	}

	/// <summary>
	/// Returns the parsed token, not the raw name.
	/// </summary>
	public string GetName()
	{
		return TranslationManager.ParseToken(name);
	}
}
