/*
 * Drives one row of the friend list. Init fills in the name, level, avatar and online sprite and
 * picks which button set to show for the tab. Duel, Chat and Accept first refresh the friend
 * through RefreshOne and act only in the callback, re-running Init with the refreshed data and
 * then signalling the friend through HubClient as TYPE|userId. A duel cooldown held by
 * FriendManager is drawn by a coroutine driven by a Countdown, and CheckFriendLimit caps
 * additions.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System.Collections.Generic;
using Facebook.Unity;

public class FriendItemList : MonoBehaviour, IGoogleEvent
{
	public FriendsS friend;
	public Text userName;
	public Text level;
	public Text requestMsg;
	public Image avatar;
	public Image state;
	public Image timer;
	protected FriendManager manager;
	public GameObject[] RequestButtons;
	public GameObject[] AcceptedButtons;
	public GameObject addFriend;
	public GameObject timerGo;
	private Chat _chat;
	/// <summary>
	/// When true, ChatCallback sends no CHATREQUEST; closing the chat resets it to false.
	/// </summary>
	public bool recieveChatRequest = false;
	/// <summary>
	/// The running cooldown coroutine, kept so LaunchTimer can stop it before starting another.
	/// </summary>
	private Coroutine duelTimerCoroutine;

	public GameObject notification;

	public event Action<GoogleEvents.GoogleEventType, int> checkGoogleEvent;

	public virtual void Init(FriendsS friend, FriendManager manager, FriendManager.FriendTab tab, FacebookUser user = null)
	{
		this.friend = friend;
		this.manager = manager;

		userName.text = this.friend.name;
		level.text = TranslationManager.GetTranslationStatic("Level", "Common") + " " + friend.playerLevel;
		var im = GameManager.instance.avatars.GetFromId(friend.avatarId);
		// An unknown avatar id keeps the sprite already on the image.
		avatar.sprite = im != null ? im : avatar.sprite;
		im = null;
		if (friend.isConnected)
			state.sprite = manager.states[0];
		else
			state.sprite = manager.states[1];

		switch (tab)
		{
			case FriendManager.FriendTab.Facebook:
				break;

			case FriendManager.FriendTab.GameFriend:

				// A nonzero accepted id selects the accepted button set; zero shows the request
				// buttons instead.
				if (friend.friendAcceptedId != 0)
				{
					for (int i = 0; i < AcceptedButtons.Length; i++)
					{
						AcceptedButtons[i].SetActive(true);
					}
					for (int i = 0; i < RequestButtons.Length; i++)
					{
						RequestButtons[i].SetActive(false);
					}
					// The gift button is only updated when a previous gift exists, because CanSend
					// reads lastSentGift.Value.
					if (friend.lastSentGift != null)
						AcceptedButtons[1].GetComponent<InteractableButtonManager>().SetInteractable(CanSend());

					AcceptedButtons[AcceptedButtons.Length - 1].GetComponent<InteractableButtonManager>().SetInteractable(friend.isConnected);
				}
				else
				{
					for (int i = 0; i < AcceptedButtons.Length; i++)
					{
						AcceptedButtons[i].SetActive(false);
					}
					for (int i = 0; i < RequestButtons.Length; i++)
					{
						RequestButtons[i].SetActive(true);
					}
				}
				break;

			case FriendManager.FriendTab.Searched:
				addFriend.SetActive(true);

				for (int i = 0; i < AcceptedButtons.Length; i++)
				{
					AcceptedButtons[i].SetActive(false);
				}
				for (int i = 0; i < RequestButtons.Length; i++)
				{
					RequestButtons[i].SetActive(false);
				}
				break;

			default:
				break;
		}

		// Resumes the duel cooldown display if FriendManager still has time left.
		if (manager != null && manager.duelTimer > 0)
		{
			LaunchTimer(manager.duelTimer);
		}

		// The notification marks a row that is not accepted and has no fbUser.
		notification.SetActive(friend != null && friend.friendAcceptedId == 0 && friend.fbUser == null);
	}

	/// <summary>
	/// Unity stops an object's coroutines when it is deactivated, so the cooldown display is
	/// restarted on every enable.
	/// </summary>
	private void OnEnable()
	{
		if (manager != null && manager.duelTimer > 0)
		{
			LaunchTimer(manager.duelTimer);
		}
	}

	/// <summary>
	/// Requires lastSentGift to be set. Returns true only past a full day, so exactly 1440 minutes
	/// since the last gift still returns false.
	/// </summary>
	public bool CanSend()
	{
		var timespan = friend.now - friend.lastSentGift;
		return timespan.Value.TotalMinutes > 24*60; //1 day
	}

	public void SetState(bool connected)
	{
		friend.isConnected = connected;

		if(friend.isConnected)
			state.sprite = manager.states[0];
		else
			state.sprite = manager.states[1];
		AcceptedButtons[3].GetComponent<InteractableButtonManager>().SetInteractable(connected);
	}

	public virtual void Duel()
	{
		// The friend is passed as user state so DuelCallback can take it back; the duel
		// notification is shown without waiting for the refresh.
		GameManager.instance.friends.RefreshOne(friend, DuelCallback, friend, true);

		NotificationManager.instance.Show(HubClient.MessageType.DUELREQUEST, friend);
	}

	/// <summary>
	/// On success, re-runs Init with the friend from userState, sends DUEL|userId, disables duel
	/// buttons through the manager and calls OnItemDuelClick. On failure, only a network error
	/// pop-up is shown.
	/// </summary>
	protected virtual void DuelCallback(object obj, Exception error, object userState)
	{
		if (error == null)
		{
			if (userState != null && userState is FriendsS)
			{
				friend = (FriendsS)userState;
			}

			Init(friend, manager, FriendManager.FriendTab.GameFriend);
			HubClient.instance.SendToClient(friend.signalId, HubClient.MessageType.DUEL.ToString() + "|" + GameManager.instance.playerProfil.user.userId);
			manager.SetInteractableDuelBtn(false);
			manager.OnItemDuelClick();
		}
		else
		{
			PopUpManager.Instance.Show(PopUpManager.PopUpType.Information, TranslationManager.GetTranslationStatic("NetCo", "PopUpMisc"), TranslationManager.GetTranslationStatic("NetworkError", "PopUpMisc"), "");
		}
	}

	public void LaunchTimer(float delaySecond)
	{
		// Only one cooldown coroutine runs per row, so an earlier one is stopped.
		if (duelTimerCoroutine != null)
		{
			StopCoroutine(duelTimerCoroutine);
		}
		duelTimerCoroutine = StartCoroutine(DisplayElapsedTime(new Countdown(delaySecond)));
	}

	/// <summary>
	/// The fill grows as time runs out. With delayDuel 60 and a 45 s countdown it starts at (60 -
	/// 45) / 60 = 0.25 and reaches 1 when nothing remains. It is redrawn every half second; at the
	/// end the timer hides and duel buttons are enabled again.
	/// </summary>
	IEnumerator DisplayElapsedTime(Countdown countdown)
	{
		timerGo.SetActive(true);
		while (!countdown.timesup)
		{
			timer.fillAmount = (manager.delayDuel - countdown.GetRemainingTime()) / manager.delayDuel;
			yield return new WaitForSeconds(0.5f);
		}
		timerGo.SetActive(false);
		manager.SetInteractableDuelBtn(true);
		duelTimerCoroutine = null;
	}

	public void Chat()
	{
		GameManager.instance.friends.RefreshOne(friend, ChatCallback, friend, true);
	}

	/// <summary>
	/// Sends CHATREQUEST only when this side started the chat, then disables the chat button and
	/// opens or reuses the window. The window's OnClose re-enables the button and sends CHATQUIT.
	/// </summary>
	protected virtual void ChatCallback(object obj, Exception error, object userState)
	{
		if (error == null)
		{
			if (userState != null && userState is FriendsS)
			{
				friend = (FriendsS)userState;
			}

			Init(friend, manager, FriendManager.FriendTab.GameFriend);
			if (!recieveChatRequest)
			{
				HubClient.instance.SendToClient(friend.signalId, HubClient.MessageType.CHATREQUEST.ToString() + "|" + GameManager.instance.playerProfil.user.userId);
			}
			
			SetInteractableChatButton(false);
			_chat = manager.chatManager.InitChat(friend);
			_chat.OnClose += _chat_OnClose;
		}
		else
		{
			PopUpManager.Instance.Show(PopUpManager.PopUpType.Information, TranslationManager.GetTranslationStatic("NetCo", "PopUpMisc"), TranslationManager.GetTranslationStatic("NetworkError", "PopUpMisc"), "");
		}
	}

	private void _chat_OnClose(object sender, EventArgs e)
	{
		recieveChatRequest = false;
		SetInteractableChatButton(true);
		HubClient.instance.SendToClient(friend.signalId, HubClient.MessageType.CHATQUIT.ToString() + "|" + GameManager.instance.playerProfil.user.userId);
	}

	public void SetInteractableChatButton(bool active)
	{
		AcceptedButtons[2].GetComponent<Button>().interactable = active;
	}

	public void SendEnergy()
	{
		// Mails one energy unit to the friend as a FriendGift; the gift button is disabled at
		// once, before the result arrives.
		GameManager.instance.inGameMessages.Send(new EmailsS()
		{
			destinationId = friend.id,
			senderId = GameManager.instance.playerProfil.user.userId,
			type = (int)EmailsS.MessageType.FriendGift,
			subject = "##Inbox:FriendGift##",
			message = "##Inbox:FriendGift##",
			attachment = new EmailsS.Attachment()
			{
				count = 1,
				attachmentId = -1,
				type = EmailsS.AttachmentType.Energy
			}
		}, SendEnergyCallback, null, true);
		AcceptedButtons[1].GetComponent<Button>().interactable = false;
	}

	/// <summary>
	/// On success, notifies the friend with EMAIL|userId, adds one medal, commits the BattlePoint
	/// tag and reports an EnergySended event. An error changes nothing, so the gift button stays
	/// disabled.
	/// </summary>
	public void SendEnergyCallback(object obj, Exception error, object userState)
	{
		if (error == null)
		{
			HubClient.instance.SendToClient(friend.signalId, HubClient.MessageType.EMAIL + "|" + GameManager.instance.playerProfil.user.userId);
			RessourcesMgr.instance.medals.Provision(1);
			GameManager.instance.playerProfil.Commit(new object[] { new UpdateTag[] { UpdateTag.BattlePoint } }, null, null);

			if (checkGoogleEvent != null)
				checkGoogleEvent(GoogleEvents.GoogleEventType.EnergySended, 1);
		}
	}

	public void Accept()
	{
		// Accepting allows one more entry than sending a request does.
		if (!CheckFriendLimit(true))
			return;

		GameManager.instance.friends.RefreshOne(friend, RefreshAcceptCallback, friend, true);
	}

	/// <summary>
	/// The request is accepted only after the refresh succeeds; the notification is hidden then,
	/// before AcceptCallback runs.
	/// </summary>
	void RefreshAcceptCallback(object obj, Exception error, object userState)
	{
		if (error == null)
		{
			GameManager.instance.friends.AcceptRequest(friend.id, AcceptCallback);
			notification.SetActive(false);
		}
		else
		{
			PopUpManager.Instance.Show(PopUpManager.PopUpType.Information, TranslationManager.GetTranslationStatic("AcceptFriendsMessage", "Errors") + error.Message, TranslationManager.GetTranslationStatic("NetworkErrorTitle", "Errors"), "");
		}
	}

	void AcceptCallback(object obj, Exception error, object userState)
	{
		if (error == null)
		{
			for (int i = 0; i < AcceptedButtons.Length; i++)
			{
				AcceptedButtons[i].SetActive(true);
			}
			for (int i = 0; i < RequestButtons.Length; i++)
			{
				RequestButtons[i].SetActive(false);
			}

			HubClient.instance.SendToClient(friend.signalId, HubClient.MessageType.ACCEPT.ToString() + "|" + GameManager.instance.playerProfil.user.userId);
		}
		else
		{
			PopUpManager.Instance.Show(PopUpManager.PopUpType.Information, TranslationManager.GetTranslationStatic("ErrorAddFriend", "Room"), TranslationManager.GetTranslationStatic("NetworkError", "PopUpMisc"), "");
		}
	}

	public void Reject()
	{
		Delete();
	}

	public void Delete()
	{
		// Reject and Delete both ask for confirmation; OnDeleteConfirm hands the row to
		// FriendManager.Delete only on yes.
		var p = PopUpManager.Instance.Show(PopUpManager.PopUpType.YesNo, TranslationManager.GetTranslationStatic("DeleteFriendMessage", "Room") + " " + friend.name + " ?", TranslationManager.GetTranslationStatic("DeleteFriend", "Room")) as PopUpYesNo;
		p.OnClickedHandler += OnDeleteConfirm;
		p.SwitchButtons(false);
	}

	void OnDeleteConfirm(bool isYes, object userState = null)
	{
		if (isYes)
		{
			manager.Delete(this);
		}
	}

	public void AddFriend()
    {
        if (!CheckFriendLimit(false))
            return;

		// The request is sent without a callback, so the add button is disabled and the sent
		// message shows for three seconds whatever the result.
		GameManager.instance.friends.RequestFriend(friend.id, null);
		addFriend.GetComponent<InteractableButtonManager>().SetInteractable(false);
		StartCoroutine(HideRequestMsg());
	}

	IEnumerator HideRequestMsg()
	{
		requestMsg.enabled = true;
		yield return new WaitForSeconds(3);
		requestMsg.enabled = false;
	}

    private bool CheckFriendLimit(bool isReceipt)
    {
        // The limit is 50 for sending and 51 for accepting: with 50 entries an accept passes, but
        // a new request shows the FriendLimit pop-up.
        if (GameManager.instance.friends.list.Count >= (isReceipt ? 51 : 50))
        {
            PopUpManager.Instance.Show(PopUpManager.PopUpType.FriendLimit, "", "");
            return false;
        }
        return true;
    }

    public bool CheckEventCompleted(GoogleEvents.GoogleEventType eventType)
	{
		return true;
	}
}
