using System;
using System.Collections.Generic;
using SignalR.Client._20;
using SignalR.Client._20.Hubs;
using UnityEngine;

/// <summary>
/// The player's line to the other connected players through the server's hub. A message is
/// "TYPE|senderUserId[|text]", sent to a friend's signalId; the hub also tells everyone when a player
/// connects or leaves. Messages are handled on the frame loop.
/// </summary>
public class HubClient : MonoBehaviour
{
    public enum MessageType
    {
        REQUEST,
        ACCEPT,
        EMAIL,
        DUEL,
        DUELOK,
        DUELREQUEST,
        DUELCANCEL,
        BUSY,
        CHAT,
        CHATREQUEST,
        CHATQUIT,
        CONNECTED,
        DISCONNECTED
    }

    private static HubClient _instance;

    public bool opponentBusy;

    private HubConnection _connection;
    private IHubProxy _proxy;
    private readonly Queue<string> _received = new Queue<string>();

    /// <summary>
    /// Made on first use when no scene holds one.
    /// </summary>
    public static HubClient instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("HubClient").AddComponent<HubClient>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
            return;
        }
        _instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Connects once, as the current player, to {serverUrl}/signalr.
    /// </summary>
    public void StartSignalR()
    {
        if (_connection != null)
        {
            return;
        }
        _connection = new HubConnection(RestIO.instance.serverUrl + "/signalr", "userId=" + GameManager.instance.playerProfil.user.userId);
        _proxy = _connection.CreateProxy("GameHub");
        _proxy.On<string>("receive", message =>
        {
            lock (_received)
            {
                _received.Enqueue(message);
            }
        });
        _connection.Start().Finished += (sender, e) => Debug.Log("HubClient::StartSignalR : " + e.Result);
    }

    public void SendToClient(string signalId, string message)
    {
        if (_proxy == null || string.IsNullOrEmpty(signalId))
        {
            Debug.LogWarning("HubClient::SendToClient : not sent (not connected or no signalId) " + message);
            return;
        }
        _proxy.Invoke("SendToClient", signalId, message);
    }

    public void NotifyFriendDuelCanceled(int friendId)
    {
        FriendsS friend = GameManager.instance.friends.GetFromId(friendId);
        if (friend != null)
        {
            SendToClient(friend.signalId, MessageType.DUELCANCEL + "|" + GameManager.instance.playerProfil.user.userId);
        }
    }

    void Update()
    {
        while (true)
        {
            string message;
            lock (_received)
            {
                if (_received.Count == 0)
                {
                    return;
                }
                message = _received.Dequeue();
            }
            Dispatch(message);
        }
    }

    /// <summary>
    /// Friend requests and acceptances refresh the friends, a mail refreshes the mailbox, a busy
    /// answer marks the invited friend busy, and connections change the friends' states. A duel
    /// invitation is shown as a notice and put into the mailbox; its acceptance opens the arena for
    /// the duel, its cancel leaves it; chat lines, requests and leaving go to the friends screen.
    /// </summary>
    private void Dispatch(string message)
    {
        Debug.Log("HubClient::Dispatch : " + message);
        string[] parts = message.Split('|');
        MessageType type;
        int senderId;
        if (parts.Length < 2 || !Enum.TryParse(parts[0], out type) || !int.TryParse(parts[1], out senderId))
        {
            return;
        }
        switch (type)
        {
            case MessageType.REQUEST:
            case MessageType.ACCEPT:
                GameManager.instance.friends.UpdateSO(new object[] { false }, null, null, false);
                break;
            case MessageType.EMAIL:
                // The reload adds every mail again: an open mailbox is rebuilt, as when it opens.
                GameManager.instance.inGameMessages.UpdateSO(null, (obj, error, state) =>
                {
                    InBoxManager openMailbox = FindObjectOfType<InBoxManager>();
                    if (openMailbox != null)
                    {
                        openMailbox.SendMessage("OnEnable");
                    }
                }, null, false);
                break;
            case MessageType.BUSY:
                opponentBusy = true;
                break;
            case MessageType.DUEL:
            case MessageType.DUELOK:
                if (NotificationManager.instance != null && GameManager.instance.friends.GetFromId(senderId) != null)
                {
                    NotificationManager.instance.Show(type, GameManager.instance.friends.GetFromId(senderId));
                }
                if (type == MessageType.DUELOK)
                {
                    StartCoroutine(PhotonConnectionManager.AcceptInvitation(GameManager.instance.playerProfil.user.userId, senderId, true));
                }
                else
                {
                    // The invitation is kept as a mail of the player's own on the server, so the
                    // mailbox's fetches keep it; then it comes in as any mail does.
                    GameManager.instance.inGameMessages.Send(new EmailsS { type = (int)EmailsS.MessageType.Duel, senderId = senderId, destinationId = GameManager.instance.playerProfil.user.userId, message = "##Inbox:FriendDuel##" },
                        (obj, error, userState) => Dispatch(MessageType.EMAIL + "|" + senderId), null, false);
                }
                break;
            case MessageType.DUELCANCEL:
                PhotonConnectionManager.CancelInvitationProcedure();
                break;
            case MessageType.CHAT:
                if (FindObjectOfType<ChatManager>() != null)
                {
                    FindObjectOfType<ChatManager>().DisplayMessage(parts[1], message.Substring(parts[0].Length + parts[1].Length + 2));
                }
                break;
            case MessageType.CHATREQUEST:
                foreach (FriendItemList item in FindObjectsOfType<FriendItemList>())
                {
                    item.recieveChatRequest |= item.friend.id == senderId;
                }
                break;
            case MessageType.CHATQUIT:
                if (FindObjectOfType<ChatManager>() != null && GameManager.instance.friends.GetFromId(senderId) != null)
                {
                    FindObjectOfType<ChatManager>().Quit(GameManager.instance.friends.GetFromId(senderId));
                }
                break;
            case MessageType.CONNECTED:
            case MessageType.DISCONNECTED:
                GameManager.instance.friends.SetState(senderId, type == MessageType.CONNECTED);
                break;
        }
    }

    void OnDestroy()
    {
        if (_connection != null)
        {
            _connection.Stop();
            _connection = null;
        }
        if (_instance == this)
        {
            _instance = null;
        }
    }
}
