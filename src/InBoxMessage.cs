/*
 * Base inbox row. Init stores the message and its manager, sets a translated title and shows the
 * time left before expiry. It deletes the row at once if the message has already expired. Clicking
 * calls the overridable OnOpenMessage, which by default opens a popup showing this message.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class InBoxMessage : MonoBehaviour
{
    public InBoxManager manager;
    public EmailsS message;

    public Text title;

    public Image icon;

    public GameObject timeLeftObject;

    public Text timeLeftValue;

    public virtual void Init(EmailsS msg, InBoxManager manager)
    {
        this.manager = manager;
        this.message = msg;
        if (msg.type == (int)EmailsS.MessageType.InvitationAccepted)
        {
            // Such messages hold the friend name and a translation key separated by a comma. With
            // fewer than two parts, the title is left as it was.
            string[] strs = msg.message.Split(new char[] { ',' });
            if (strs.Length > 1)
            {
                this.title.text = TranslationManager.Parse(strs[1]).Replace("%friendName%", strs[0]);
            }
        }
        else
        {
            this.title.text = TranslationManager.Parse(msg.message);
        }
        this.HandleExpirationTime(this.message.expiration);
    }

    private IEnumerator EfficientUpdate()
    {
        while(true)
        {
            HandleExpirationTime(this.message.expiration);
            yield return new WaitForSeconds(1f);
        }
    }

    public void Delete()
    {
        this.manager.DeleteMessage(this);
    }

    public void OnClick()
    {
        this.OnOpenMessage();
    }

    protected void HandleExpirationTime(DateTime expirationData)
    {
        // Time left is measured from the message's own currentDate, not from the device clock.
        TimeSpan delta = expirationData - this.message.currentDate;
        if (delta.TotalMilliseconds <= 0)
        {
            // Zero or negative time left removes the row and its message through the manager.
            this.Delete();
            return;
        }
        string timeLeftStr = string.Empty;
        // Only non-zero parts are listed, so 1 day, 0 hours and 5 minutes gives the day part then
        // the minute part. Under a minute gives an empty string, which hides the timer.
        if (delta.Days > 0)
        {
            timeLeftStr = timeLeftStr + delta.Days + TranslationManager.GetTranslationStatic("DayAbstract", "Common", string.Empty, new string[0]) + " ";
        }
        if (delta.Hours > 0)
        {
            timeLeftStr = timeLeftStr + delta.Hours + TranslationManager.GetTranslationStatic("HourAbstract", "Common", string.Empty, new string[0]) + " ";
        }
        if (delta.Minutes > 0)
        {
            timeLeftStr = timeLeftStr + delta.Minutes + TranslationManager.GetTranslationStatic("MinuteAbstract", "Common", string.Empty, new string[0]) + " ";
        }
        if (timeLeftStr == string.Empty)
        {
            this.timeLeftObject.SetActive(false);
        }
        else
        {
            this.timeLeftObject.SetActive(true);
            this.timeLeftValue.text = timeLeftStr;
        }
    }

    protected virtual void OnOpenMessage()
    {
        PopUpInBoxOpened popUp = PopUpManager.Instance.Show(PopUpManager.PopUpType.InBoxOpenedMessage, string.Empty, string.Empty, string.Empty, null, null, true) as PopUpInBoxOpened;
        popUp.Display(this);
    }
}
