/*
 * Shows one stat line, and formats a forge countdown as two two-digit fields taken from the
 * largest nonzero unit.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class StatSlot : MonoBehaviour {
	public Text stat;
	public Text noMaxText;
	public Image max;
	public StatModifierStruct statsStruct;

	//Forge params
	public bool isForging = false;
	public DateTime forgingStartDate;
	public Text forgeTimer;

	/// <summary>
	/// For example, 1 day 5 hours gives "01:05", and 2 hours 7 minutes gives "02:07".
	/// </summary>
	public void UdpateForgeTimer(TimeSpan _time){
		if (_time.Days > 0){
			forgeTimer.text = string.Format ("{0:00}:{1:00}", _time.Days, _time.Hours);
		} else if(_time.Hours > 0){
			forgeTimer.text = string.Format ("{0:00}:{1:00}", _time.Hours, _time.Minutes);
		} else {
			forgeTimer.text = string.Format ("{0:00}:{1:00}", _time.Minutes, _time.Seconds);
		}
	}
}
