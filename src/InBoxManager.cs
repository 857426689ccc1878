/*
 * Builds and maintains the inbox screen, with one row per message. Each row is created from a
 * prefab chosen by message type and placed at the top of the message zone. Start subscribes to new
 * messages and asks GameManager to refresh the inbox. When that returns, and each time the screen
 * is enabled, all rows are destroyed and rebuilt from the message list. Rows remove themselves
 * through DeleteMessage, which drops the message data, destroys the row and updates notifications
 * and layout.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InBoxManager : MonoBehaviour
{
    public InGameMessages messages;

    public GameObject friendAccept;

    public GameObject friendGift;

    public GameObject adminGift;

    public GameObject friendMessage;

    public GameObject adminMessage;

    public GameObject friendDuel;

    public GameObject inventoryFull;

    public GameObject bossReward;

    public GameObject messgaZone;

    public GridSizeAdaptor sizeAdaptator;

    public Sprite[] icons;

    [SerializeField]
    private MainMenuMgr mainMenuMgr;

    public MainMenuIslandsMovement islandsMovements;

    public MainMenuNotificationManager notificationManager;

    public List<InBoxMessage> messageList = new List<InBoxMessage>();

    private void Start()
    {
        // Messages arriving later are added as rows through the same path the full rebuild uses,
        // until OnDestroy unsubscribes.
        this.messages.incomming += IncommingMessage;
        GameManager.instance.inGameMessages.UpdateSO(null, this.ReceiveMailCallback, null, true);
    }

    private void ReceiveMailCallback(object obj, Exception error, object userSate)
    {
        // The screen may be gone when the mail comes: nothing to rebuild then.
        if (this == null)
        {
            return;
        }
        // Reuses OnEnable, so a finished refresh rebuilds the rows exactly as reopening the screen
        // would.
        this.OnEnable();
    }

    private void OnEnable()
    {
        // Every existing row is destroyed before Display recreates them, so no message gets two
        // rows.
        for (int i = 0; i < this.messageList.Count; i++)
        {
            UnityEngine.Object.Destroy(this.messageList[i].gameObject);
        }
        this.messageList.Clear();
        this.Display();
        // Opening the inbox also stops the islands movement.
        this.islandsMovements.StopMovement();
    }

    private void Display()
    {
        // A copy: an expired message removes itself from the list while it is shown.
        EmailsS[] list = this.messages.list.ToArray();
        for (int i = 0; i < list.Length; i++)
        {
            // Each new row is placed first, so the last message in the list ends on top: A, B, C
            // are shown as C, B, A.
            this.IncommingMessage(list[i]);
        }
        this.sizeAdaptator.isSizeSet = false;
    }

    public void IncommingMessage(EmailsS msg)
    {
        // The type is stored as an int. A value outside the listed cases falls back to the admin
        // message prefab.
        EmailsS.MessageType msgType = (EmailsS.MessageType)msg.type;
        GameObject pfb = null;
        switch (msgType)
        {
            case EmailsS.MessageType.FriendMessage:
                pfb = this.friendMessage;
                break;
            case EmailsS.MessageType.FriendGift:
                pfb = this.friendGift;
                break;
            case EmailsS.MessageType.Gift:
                pfb = this.adminGift;
                break;
            case EmailsS.MessageType.AdminMessage:
                pfb = this.adminMessage;
                break;
            case EmailsS.MessageType.Duel:
                pfb = this.friendDuel;
                break;
            case EmailsS.MessageType.InvitationAccepted:
                pfb = this.friendAccept;
                break;
            case EmailsS.MessageType.InventoryFull:
                pfb = this.inventoryFull;
                break;
            case EmailsS.MessageType.BossReward:
                pfb = this.bossReward;
                break;
            default:
                pfb = this.adminMessage;
                break;
        }

        // Without a message zone no row is created, and the message is only kept in the data list.
        if (this.messgaZone != null)
        {
            GameObject go = UnityEngine.Object.Instantiate(pfb);
            go.transform.SetParent(this.messgaZone.transform, false);
            go.transform.localScale = Vector3.one;
            go.transform.SetAsFirstSibling();
            this.messageList.Add(go.GetComponent<InBoxMessage>());
            // Init runs once the row is already in messageList, so a message that expires and
            // deletes itself during Init is also taken out of the list.
            this.messageList.GetLast<InBoxMessage>().Init(msg, this);
            this.sizeAdaptator.Resize();
        }
    }

    internal void DeleteMessage(InBoxMessage inBoxMessage)
    {
        this.messages.Remove(inBoxMessage.message);
        GameObject go = inBoxMessage.gameObject;
        this.messageList.Remove(inBoxMessage);
        UnityEngine.Object.Destroy(go);
        // Notifications are told of the change with a null message, then the layout is resized for
        // the removed row.
        this.notificationManager.OnMessageReceived(null);
        this.sizeAdaptator.Resize();
    }

    private void OnDestroy()
    {
        this.messages.incomming -= IncommingMessage;
        this.messages = null;

        this.friendAccept = null;
        this.friendGift = null;
        this.adminGift = null;
        this.friendMessage = null;
        this.adminMessage = null;
        this.friendDuel = null;
        this.inventoryFull = null;
        this.messgaZone = null;
        for (int i = 0; i < this.messageList.Count; i++)
        {
            this.messageList[i] = null;
        }
        this.messageList.Clear();
        this.messageList = null;
        this.sizeAdaptator = null;
        for (int j = 0; j < this.icons.Length; j++)
        {
            this.icons[j] = null;
        }
        this.icons = null;

        this.mainMenuMgr = null;

        this.islandsMovements = null;

        this.notificationManager = null;
    }

}
