/*
 * Declares the fight-system tunables (durations, damage percents, doki regain factors, round
 * counts, arena ids) and stores each one as a Setting keyed by its SettingsRef name. The
 * constructor adds one default per enum member. UpdateSettings adds defaults only for names
 * missing from the list, so a list that lacks some entries is completed without overwriting the
 * others. Lookups go through GameSetting by refName string, so the enum name is the key.
 */
using UnityEngine;

[System.Serializable]
public class FightSystemGameSetting : GameSetting
{
	public enum SettingsRef
	{
		/// <summary>
		/// Renaming a member changes its refName: UpdateSettings then adds a fresh default under
		/// the new name, and the entry under the old name stays in the list. Members must keep
		/// implicit values 0..n-1 for the index loops below.
		/// </summary>
		dokiPercentStartPoint, finalHurtPercent, fillingTime, actionTime, boostPercent, comboPercent, reactOkMaxFactor, reactOkMinFactor, reactNokFactor, dokiAtkOk, dokiDefOk, dokiDrawOk, dokiFail, roundSlots, maxRounds, percentCoefTimeScaling, hammerHitTimeScaling, hammerHitTSDuration, hammerHitRestoreDuration, timeoutOnlinePlayer, pvpArenaID, eventArenaID, reactTimerFailScore
	}

	public FightSystemGameSetting ()
	{
		gameSettingType = "FightSystemGameSetting";
		int nbRef = System.Enum.GetValues (typeof(SettingsRef)).Length;
		for (int i = 0; i < nbRef; ++i) {
			AddSetting (GetSettingPrefab ((SettingsRef)i));
		}
	}

    public override void UpdateSettings()
    {
        int nbRef = System.Enum.GetValues(typeof(SettingsRef)).Length;
        for (int i = 0; i < nbRef; ++i)
        {
            // Exists checks by name, not by reference, so a value already in the list survives;
            // AddSetting alone would not catch it, because Contains compares Setting references.
            if (!settings.Exists(s => s.refName == ((SettingsRef)i).ToString()))
            {
                AddSetting(GetSettingPrefab((SettingsRef)i));
            }
        }
    }

	private Setting GetSettingPrefab (SettingsRef reference)
	{
		// Every member needs a case here; a member without one makes the constructor throw
		// NotExistException.
		switch (reference) {
		// Whole-number literals such as 0 pick the int constructor and literals such as 2.5f the
		// float one. So GetValue boxes an int for dokiPercentStartPoint, finalHurtPercent,
		// roundSlots, maxRounds, both arena ids and reactTimerFailScore, and a float for the rest;
		// an unboxing cast must match that type.
		case SettingsRef.dokiPercentStartPoint :
			return new Setting (0, "Start Doki Points (%) P1", SettingsRef.dokiPercentStartPoint.ToString ());
			// End dokiPercentStartPoint case
		case SettingsRef.finalHurtPercent :
			return new Setting (30, "Final Hurt Damage (%) P3", SettingsRef.finalHurtPercent.ToString ());
			// End finalHurtPercent case
		case SettingsRef.fillingTime :
			return new Setting (2.5f, "Filling Duration P2", SettingsRef.fillingTime.ToString ());
			// End fillingTime case
		case SettingsRef.actionTime :
			return new Setting (3.0f, "React Duration P2", SettingsRef.actionTime.ToString ());
			// End actionTime case
		case SettingsRef.boostPercent :
			return new Setting (10.0f, "(%) Boost Additive Damage", SettingsRef.boostPercent.ToString ());
			// End boostPercent case
		case SettingsRef.comboPercent :
			return new Setting (15.0f, "(%) Combo Additive Damage", SettingsRef.comboPercent.ToString ());
			// End comboPercent case
		case SettingsRef.reactOkMaxFactor :
			return new Setting (1.5f, "React max factor", SettingsRef.reactOkMaxFactor.ToString ());
			// End reactOkMaxFactor case
		case SettingsRef.reactOkMinFactor :
			return new Setting (1f, "React min factor", SettingsRef.reactOkMinFactor.ToString ());
			// End reactOkMinFactor case
		case SettingsRef.reactNokFactor :
			return new Setting (.75f, "AtkNok factor", SettingsRef.reactNokFactor.ToString ());
			// End reactNokFactor case
		case SettingsRef.dokiAtkOk :
			return new Setting (1f, "AtkOk % rgn doki", SettingsRef.dokiAtkOk.ToString ());
			// End dokiAtkOk case
		case SettingsRef.dokiDefOk :
			return new Setting (.5f, "DefOk % rgn doki", SettingsRef.dokiDefOk.ToString ());
			// End dokiDefOk case
		case SettingsRef.dokiDrawOk :
			return new Setting (.5f, "DrawOk % rgn doki", SettingsRef.dokiDrawOk.ToString ());
			// End dokiDrawOk case
		case SettingsRef.dokiFail :
			return new Setting (.25f, "Fail % rgn doki", SettingsRef.dokiFail.ToString ());
			// End dokiFail case
		case SettingsRef.roundSlots :
			return new Setting (5, "Slot in a round", SettingsRef.roundSlots.ToString ());
			// End roundSlots case
		case SettingsRef.maxRounds :
			return new Setting (3, "Rounds number", SettingsRef.maxRounds.ToString ());
			// End maxRounds case
		case SettingsRef.percentCoefTimeScaling :
			return new Setting (0f, "Coef percent before hit", SettingsRef.percentCoefTimeScaling.ToString ());
			// End percentCoefTimeScaling case
		case SettingsRef.hammerHitTimeScaling :
			return new Setting (0f, "Hammer Time Scaling", SettingsRef.hammerHitTimeScaling.ToString ());
			// End hammerHitTimeScaling case
		case SettingsRef.hammerHitTSDuration :
			return new Setting (.2f, "Hammer TS Duration", SettingsRef.hammerHitTSDuration.ToString ());
			// End hammerHitTSDuration case
		case SettingsRef.hammerHitRestoreDuration :
			return new Setting (.5f, "Hammer Restore Duration", SettingsRef.hammerHitRestoreDuration.ToString ());
			// End hammerHitRestoreDuration case
		case SettingsRef.timeoutOnlinePlayer:
			return new Setting (340f, "Timeout online fight", SettingsRef.timeoutOnlinePlayer.ToString ());
			// End timeoutOnlinePlayer case
		case SettingsRef.pvpArenaID:
			return new Setting (1, "Pvp arena id", SettingsRef.pvpArenaID.ToString ());
		// End pvpArenaID case
		case SettingsRef.eventArenaID:
			return new Setting (2, "Event arena id", SettingsRef.eventArenaID.ToString ());
		// End eventArenaID case
		case SettingsRef.reactTimerFailScore:
			return new Setting (15, "React Timer fail chances score(%)", SettingsRef.reactTimerFailScore.ToString ());
		// End reactTimerFailScore case
		default :
			// Reached only by a value outside the declared members, such as a cast from an
			// out-of-range int.
			throw new NotExistException ();
		}
	}
}
