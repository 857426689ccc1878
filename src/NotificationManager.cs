/*
 * Shows duel notifications one at a time from a queue. Show enqueues a clickable entry. A
 * coroutine started by the first instance dequeues at most one entry per cycle, fills the texts
 * for its message type, plays the Show animation and schedules Hide. Clicking a clickable
 * notification outside a fight opens the main menu's mailbox.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class NotificationManager : MonoBehaviour {

    public struct NotifStruct {
        public HubClient.MessageType type;
        public FriendsS sender;
        public bool clickable;
    }

    public static NotificationManager instance;
    public Image img;
    public Text message;
    public Text subNotif;
    public Animator anim;

    private NotifStruct currentNotif;

    public float displayTime = 10f;
    public float displayTimeInFight = 3f;

    /// <summary>
    /// Show fills this queue and NotificationLoop drains it, so an entry waits until the current
    /// notification's cycle has ended.
    /// </summary>
    private Queue<NotifStruct> notifQueue = new Queue<NotifStruct>();

    void Awake() {
        if (instance == null) {
            instance = this;
            StartCoroutine(NotificationLoop());
        }
    }

    public void Show(HubClient.MessageType type, FriendsS sender) {
        notifQueue.Enqueue(new NotifStruct() { type = type, sender = sender, clickable = true });
    }

    public void ShowEnqueue(NotifStruct notifStruct) {
        // Message types other than these three keep the previous texts. DUELOK and DUELREQUEST
        // mark the entry as not clickable, so OnClick ignores them.
        switch(notifStruct.type) {
            case HubClient.MessageType.DUEL:
                message.text = TranslationManager.GetTranslationStatic("DuelInvitation", "PopUpMisc");
                subNotif.text = TranslationManager.GetTranslationStatic("From", "Common") + " : <color=#2E80E1FF>" + notifStruct.sender.name + "</color>";
                break;
            case HubClient.MessageType.DUELOK:
                subNotif.text = string.Empty;
                notifStruct.clickable = false;
                if (notifStruct.sender.isConnected)
                    message.text = TranslationManager.GetTranslationStatic("DuelAccepted", "PopUpMisc");
                else
                    message.text = TranslationManager.GetTranslationStatic("FriendNotCo", "PopUpMisc");
                break;
            case HubClient.MessageType.DUELREQUEST:
                notifStruct.clickable = false;
                message.text = TranslationManager.GetTranslationStatic("InvitationSent", "PopUpMisc");
                subNotif.text = string.Empty;
                break;
        }
        currentNotif = notifStruct;

        anim.SetTrigger("Show");
        if (SceneManager.GetActiveScene().name != "SystemFight")
            Invoke("Hide", displayTime);
        else
            Invoke("Hide", displayTimeInFight);
    }

    IEnumerator NotificationLoop() {
        while (true) {
            if (notifQueue.Count > 0) {
                ShowEnqueue(notifQueue.Dequeue());
            }

            // Each cycle lasts the display time plus 2 s. With the default values, one entry is
            // dequeued every 12 s outside SystemFight and every 5 s during a fight.
            float waitTime = 0f;
            if (SceneManager.GetActiveScene().name != "SystemFight")
                waitTime = displayTime + 2f;
            else
                waitTime = displayTimeInFight + 2f;

            yield return new WaitForSeconds(waitTime);
        }
    }

    /// <summary>
    /// Closes the open popup and hides the notification before switching to the main menu, where
    /// the mailbox is then opened.
    /// </summary>
    public void OnClick() {
        if (SceneManager.GetActiveScene().name != "SystemFight" && currentNotif.clickable) {
            PopUpManager.Instance.CloseCurrenPopUp();
            Hide();
            MenusNavigator.ChangeStateStatic(MenuHolder.Menus.MainMenu);
            MainMenuMgr.instance.mailbox.SetActive(true);
        }
    }

    private void Hide() {
        anim.SetTrigger("Hide");
    }

    private void OnDestroy() {
        instance = null;
    }
}
