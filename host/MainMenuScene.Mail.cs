/*
 * Fills the main menu's mailbox in code. It reads the mailbox object from MainMenuMgr.instance, so
 * MainMenuMgr must exist first. It gives an InBoxManager the player's messages, one row view per
 * kind of mail and a vertically laid out message zone, then adds Close.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class MainMenuScene
{
    /// <summary>
    /// The main menu's mailbox: its InBoxManager with a row view per kind of mail (a gift's row
    /// claims it), and Close.
    /// </summary>
    private static void Mail(GameObject canvas)
    {
        var mailbox = MainMenuMgr.instance.mailbox;
        var zone = FirstScene.Child(mailbox, "Messages");
        zone.AddComponent<VerticalLayoutGroup>();
        var inBox = mailbox.AddComponent<InBoxManager>();
        inBox.messages = GameManager.instance.inGameMessages;
        var message = Resources.Load<GameObject>("InBox/Message");
        var gift = Resources.Load<GameObject>("InBox/Gift");
        // Friend accepts, friend messages and admin messages share the Message view; the gift
        // kinds share the Gift view, and duels have their own view.
        inBox.friendAccept = inBox.friendMessage = inBox.adminMessage = message;
        inBox.friendDuel = Resources.Load<GameObject>("InBox/Duel");
        inBox.friendGift = inBox.adminGift = inBox.bossReward = inBox.inventoryFull = gift;
        inBox.messgaZone = zone;
        inBox.sizeAdaptator = zone.AddComponent<GridSizeAdaptor>();
        inBox.sizeAdaptator.vGroup = true;
        // The icons array is empty, not null.
        inBox.icons = new Sprite[0];
        // Passing true includes inactive children in the search.
        inBox.islandsMovements = canvas.GetComponentInChildren<MainMenuIslandsMovement>(true);
        inBox.notificationManager = Object.FindObjectOfType<MainMenuNotificationManager>();
        FirstScene.Button(mailbox, "Close", () => mailbox.SetActive(false));
    }
}
