/*
 * Holds the exchange rates between in-game currencies and converts amounts with them, truncating
 * each result and never returning less than 1. Rates are read straight from the serialized fields.
 * Restoring the object publishes it as the shared static instance. Updating or committing it
 * through the BaseSO calls is refused. Currency icons load from Resources by enum name.
 */
using System;
using UnityEngine;

[Serializable]
public class Currencies : BaseSO
{
	public enum Currency	{
		Gold, Gems, Dust, Tuna, Energy, Xp, JinraiParchment, SpiritRune, ForgeScrap, BossChain, BossRock
	}

	[NonSerialized]
	public static Currencies instance;

	public int	dustToGems;
	public int	gemsToDust;

	public int	dustToGold;
	public int	goldToDust;

	public int gemsToGold;

	public float gemsToEnergy;

	public float gemsToTuna;
	public float goldToTuna;

	public float goldToWazabi;

	public float	dustToXp;
	public float	goldToXp;
	public int		partyToGold;
	public float	percentRaisedPartyToGold;

	/// <summary>
	/// These private rates are never assigned here and hold 0, so no conversion reads them.
	/// </summary>
	private float TunaToGold;
	private float WazabiToGold;
	private float XpToGold;
	private float xPToDust;
	private float xpToGems;
	private float xpToDust;
	private float gemsToXp;

	public int GetDust(UserSpirit userSpirit)
	{
		return 0;
	}

	/// <summary>
	/// The price is divided by 8 and rounded up: price 20 gives 2.5, so 3 gold; price 0 gives 0.
	/// </summary>
	public int GetGold(Equipment equipement)
	{
		return Mathf.CeilToInt(equipement.price / 8f);
	}

	public int  PartyTryToGold(int tryNumber)
	{
		return Mathf.RoundToInt(partyToGold);
	}

	/// <summary>
	/// Returns the gems worth an amount of another currency by inverting the gems-to-X rate, with
	/// Xp going through gold. For example, with goldToXp 2 and gemsToGold 10, 100 xp gives 100 / 20
	/// = 5 gems. Gems and unlisted currencies leave the result at 0, which returns 1.
	/// </summary>
	public int GetGems(int ressources, Currency currency)
	{
		float result = 0;
		
		switch(currency)
		{
		case Currency.Gold :
			result = (1f / gemsToGold) * ressources;
			break;
		case Currency.Dust :
			result = (1f / gemsToDust) * ressources;
			break;
		case Currency.Tuna :
			// 1 / gemsToTuna is float division because gemsToTuna is a float, so 1 and 1f act the
			// same here.
			result = (1 / gemsToTuna) * ressources;
			break;
		case Currency.Energy :
			result = (1 / gemsToEnergy) * ressources;
			break;
		case Currency.Xp :
			result = (1 / goldToXp / gemsToGold) * ressources;
			break;
		default :
			break;
		}
		// Anything at or below 1, zero input included, returns 1; larger values are truncated, so
		// 3.9 gives 3.
		if (result <= 1)
			return 1;
		return (int)result;
	}

	/// <summary>
	/// A rate aToB is the b that one a is worth: with gemsToGold 10, 50 gold give 5 gems and 5 gems
	/// give 50 gold; a pair without a rate of its own goes through gold. Each result is truncated
	/// and never falls below 1.
	/// </summary>
	public int Convert(int ressources, Currency currency, Currency toCurrency)
	{
		// A pair with no case keeps result at 0 and therefore returns the minimum of 1.
		float result = 0;

		switch(currency)
		{
		case Currency.Gems :
			switch(toCurrency)
			{
			case Currency.Gold :
				result = gemsToGold * ressources;
				break;
			case Currency.Dust :
				result = gemsToDust * ressources;
				break;
			case Currency.Tuna :
				result = gemsToTuna * ressources;
				break;
			case Currency.Energy :
				result = gemsToEnergy * ressources;
				break;
			// Gems reach Xp through gold: with gemsToGold 10 and goldToXp 2, 3 gems give 60 xp.
			case Currency.Xp :
				result = gemsToGold * goldToXp * ressources;
				break;
			case Currency.Gems :
				result = ressources;
				break;
			default :
				break;
			} 
			break;
		case Currency.Gold :
			switch(toCurrency)
			{
			case Currency.Gems :
				result =  (1f / gemsToGold) * ressources;
				break;
			case Currency.Dust :
				result = (1f / dustToGold) * ressources;
				break;
			case Currency.Tuna :
				result = goldToTuna * ressources;
				break;
			case Currency.Energy :
				result = goldToWazabi * ressources;
				break;
			case Currency.Xp :
				result = goldToXp * ressources;
				break;
			default :
				break;
			}
			break;
		case Currency.Dust :
			switch(toCurrency)
			{
			case Currency.Gold :
				result = (1f / goldToDust) * ressources;
				break;
			case Currency.Gems :
				result = (1f / gemsToDust) * ressources;
				break;
			case Currency.Xp :
				result = dustToXp * ressources;
				break;
			default :
				break;
			}
			break;
		// Tuna is converted by dividing by the gold or gems rate: with goldToTuna 4, 10 tuna give
		// 2.5 gold, which becomes 2.
		case Currency.Tuna :
			switch(toCurrency)
			{
			case Currency.Gold :
				result = (1f / goldToTuna) * ressources;
				break;
			case Currency.Gems :
				result = (1f / gemsToTuna) * ressources;
				break;
			case Currency.Dust :
				result = (1f / goldToTuna / dustToGold) * ressources;
				break;
			case Currency.Tuna :
				result = ressources;
				break;
			case Currency.Energy :
				result = (1f / goldToTuna * goldToWazabi) * ressources;
				break;
			case Currency.Xp :
				result = (1f / goldToTuna * goldToXp) * ressources;
				break;
			default :
				break;
			}
			break;
		// Energy converts only to Gems; any other target returns 1.
		case Currency.Energy :
			switch(toCurrency)
			{
			case Currency.Gems :
				result = (1 / gemsToEnergy) * ressources;
				break;
			}
			break;
		case Currency.Xp :
			switch(toCurrency)
			{
			case Currency.Gold :
				result = (1 / goldToXp) * ressources;
				break;
			case Currency.Gems :
				result = (1 / goldToXp / gemsToGold) * ressources;
				break;
			case Currency.Dust :
				result = (1 / dustToXp) * ressources;
				break;
			default :
				break;
			}
			break;
		default :
			break;
		}
		if (result <= 1)
			return 1;
		return (int)result;
	}

	public void	Fill(Currencies currencies)
	{
	}

	/// <summary>
	/// The cast throws if the object is not a Currencies. This object, not the argument, becomes
	/// the static instance.
	/// </summary>
	protected override void RestoreSet(object so)
	{
		Currencies currencies = (Currencies)so;

		Fill(currencies);
		instance = this;
	}

	/// <summary>
	/// Rates cannot be refreshed through this call; it always throws.
	/// </summary>
	public override void UpdateSO(object[] param, Action<object, Exception, object> callback, object userState, bool displayLoader = true)
	{
		throw new NotSupportedException();
	}

	/// <summary>
	/// Rates cannot be saved through this call either; it always throws.
	/// </summary>
	public override void Commit(object[] param, Action<object, Exception, object> callback = null, object userState = null, bool displayLoader = true)
	{
		throw new NotSupportedException();
	}
	
	/// <summary>
	/// Loads a path such as Currencies/Gold on every call, without caching and without
	/// TextureMemoryManager registration.
	/// </summary>
	public Sprite GetIcon(Currency currency)
	{
		return Resources.Load<Sprite>("Currencies/" + currency);
	}
}
