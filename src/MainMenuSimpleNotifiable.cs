using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A badge of the main menu: its image shows while its kind of notification has something for the
/// player (mail in the inbox, a friend request waiting, a forge finished).
/// </summary>
public class MainMenuSimpleNotifiable : MonoBehaviour, IMainMenuNotifiable
{
    public Image notifObject;
    public MainMenuNotificationManager.NotificationType type;

    public void Notify(MainMenuNotificationManager.NotificationType type, object userData)
    {
        if (type != this.type)
        {
            return;
        }
        GameManager game = GameManager.instance;
        switch (type)
        {
            case MainMenuNotificationManager.NotificationType.Mail:
                notifObject.enabled = game.inGameMessages.list.Count > 0;
                break;
            case MainMenuNotificationManager.NotificationType.FriendRequest:
                // A request waits while the friend has not accepted, as the friends list shows it.
                notifObject.enabled = game.friends.list.Exists(f => f.friendAcceptedId == 0 && f.fbUser == null);
                break;
            case MainMenuNotificationManager.NotificationType.ForgeReady:
                notifObject.enabled = System.Array.Exists(new ForgeSlot[] { game.smith.forgeSlot1, game.smith.forgeSlot2, game.smith.forgeSlot3 },
                    s => s.slotState == ForgeSlot.State.Busy && s.endForging <= BKTimerManager.GetDate());
                break;
        }
    }
}
