/*
 * Reuses one Chat window per friend under this transform and routes incoming chat text and leave
 * notices to the window whose friend id matches.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ChatManager : MonoBehaviour
{
    public GameObject chatPref;
    private List<Chat> chatList = new List<Chat>();

	public Chat InitChat(FriendsS friend)
	{
		// An already open window for the same friend (compared with ==) is returned instead of
		// creating a second one.
		var chat = chatList.Find(c => c.friend == friend);
		if (chat != null)
			return chat;

		chat = Instantiate(chatPref).GetComponent<Chat>();
		chat.transform.SetParent(transform, false);
		chat.transform.localScale = Vector3.one;
		chat.Init(friend, this);
		chatList.Add(chat);

		return chat;
	}

	public void DisplayMessage(string id, string message)
	{
		try
		{
			// A non-numeric id throws in int.Parse, and an id with no open window makes Find
			// return null; both are caught and only logged.
			chatList.Find(c => c.friend.id == int.Parse(id)).Receive(message);
		}
		catch (Exception)
		{
			Debug.LogWarning("Error during receive chat message");
		}
	}

	internal void Quit(FriendsS friendsS)
	{
		try
		{
			chatList.Find(c => c.friend.id == friendsS.id).Receive(
				TranslationManager.GetTranslationStatic("ChatQuit", "Room"), true);
		}
		catch (Exception)
		{
			Debug.LogWarning("Error during receive chat quit");
		}
	}

	public void Close(Chat chat)
	{
		chatList.Remove(chat);
		chat = null;
	}
}
