/*
 * Maps each GoogleEventType member to a Play Games event id held in its Description attribute, and
 * increments that event. Increments go out only while signed in, and each one sent also raises
 * eventIncremented with the id and step count. GetEventIdType does the reverse lookup by scanning
 * the members.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;

[Serializable]
public class GoogleEvents
{
	/// <summary>
	/// Subscribers receive the event id string and the steps as an int.
	/// </summary>
	public static event Action<string, int> eventIncremented;

	public static void IncrementEvent(GoogleEvents.GoogleEventType eventType, uint steps = 1u)
	{
		Debug.Log("<color=lime>Try increment " + eventType + " !</color>");
		string eventID = GoogleEvents.GetEventTypeId(eventType);
		GoogleEvents.IncrementEvent(eventID, steps);
	}

	public static void IncrementEvent(string unicId, uint steps = 1u)
	{
		// When not signed in, the increment is dropped silently and the event is not raised.
		if(PlayGamesPlatform.Instance.IsAuthenticated())
		{
			PlayGamesPlatform.Instance.Events.IncrementEvent(unicId, steps);
			
			if(GoogleEvents.eventIncremented != null)
			{
				GoogleEvents.eventIncremented(unicId, (int)steps);
			}
		}
	}

	public static string GetEventTypeId(GoogleEvents.GoogleEventType eventType)
	{
		// Reflection reads the attribute from the enum field whose name matches the value. A
		// member with no Description gives an empty id.
		DescriptionAttribute[] attributes = (DescriptionAttribute[])eventType.GetType().GetField(eventType.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);
		return (attributes.Length <= 0) ? string.Empty : attributes[0].Description;
	}

	public static GoogleEvents.GoogleEventType GetEventIdType(string unicId)
	{
		GoogleEvents.GoogleEventType pType = GoogleEvents.GoogleEventType.PlayVSGame;
		// Casting the loop index relies on the members being numbered 0 to count-1 with no gaps,
		// as they are.
		for (int i = 0; i < Enum.GetValues(typeof(GoogleEvents.GoogleEventType)).Length; i++)
		{
			pType = (GoogleEvents.GoogleEventType)i;
			DescriptionAttribute[] attributes = (DescriptionAttribute[])pType.GetType().GetField(pType.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);
			string text = (attributes.Length <= 0) ? string.Empty : attributes[0].Description;
			// The first member with a matching id wins. If none matches, the loop ends on the last
			// member, FacebookSynch, and that is returned.
			if (text == unicId)
			{
				break;
			}
		}
		return pType;
	}

	[SerializeField]
	public enum GoogleEventType : int
	{
		[Description("GPG_EVENT_ID_PLAY_VS_GAME")]
		PlayVSGame = 0,
		[Description("GPG_EVENT_ID_PLAY_FRIEND_VS_GAME")]
		PlayFriendVSGame = 1,
		[Description("GPG_EVENT_ID_JINRAI_USED")]
		JinraiUsed = 2,
		[Description("GPG_EVENT_ID_JINRAI_BUYED")]
		JinraiBuyed = 3,
		[Description("GPG_EVENT_ID_MACHINE_USED")]
		MachineUsed = 4,
		[Description("GPG_EVENT_ID_PASSIVE_BONUS_USED")]
		PassiveBonusUsed = 5,
		[Description("GPG_EVENT_ID_ENERGY_SENDED")]
		EnergySended = 6,
		[Description("GPG_EVENT_ID_SKIN_BUYED")]
		SkinBuyed = 7,
		[Description("GPG_EVENT_ID_SKIN_BUYED")]
		SpiritBuyed = 8,
		[Description("GPG_EVENT_ID_WATCH_AD")]
		WatchAd = 9,
		[Description("GPG_EVENT_ID_EQUIPMENT_RECYCLE")]
		EquipmentRecycle = 10,
		[Description("GPG_EVENT_ID_EQUIPMENT_FORGE")]
		EquipmentForge = 11,
		[Description("GPG_EVENT_ID_JINRAI_UPGRADED")]
		JinraiUpgraded = 12,
		[Description("GPG_EVENT_ID_FACEBOOK_SYNCH")]
		FacebookSynch = 13
	}
}
