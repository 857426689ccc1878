/*
 * Mirrors the player's in-game mail and sends, deletes and fetches it through the server's Emails
 * endpoints. Attachments travel as JSON: Send and SendToAll write attachment into attachmentJson
 * with Json.NET before posting, and a fetch reads it back into attachment. Every message entering
 * list goes through Add, which raises incomming, so fetched mail and mail pushed through
 * ReceiveMessage reach the same listeners. Remove posts the delete and drops the message locally
 * without waiting for the reply.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class InGameMessages : MultiItemSO
{
    public List<EmailsS> list = new List<EmailsS>();

    /// <summary>
    /// Raised by Add for each message added, including every message of a full refresh.
    /// </summary>
    public event Action<EmailsS> incomming;

    protected override void RestoreSet(object so)
    {
        InGameMessages so_inGameMessages = (InGameMessages)so;
        list = so_inGameMessages.list;
    }

    /// <summary>
    /// Attachments are serialized in place on the caller's message objects before the whole array
    /// is posted in one request.
    /// </summary>
    public void SendToAll(EmailsS[] messages, Action<object, Exception, object> callback, object userState, bool displayLoader)
    {
        for (int i = 0; i < messages.Length; i ++)
        {
            // Messages without attachment keep whatever attachmentJson they already had.
            if (messages[i].attachment != null)
            {
                messages[i].attachmentJson = JsonConvert.SerializeObject(messages[i].attachment);
            }
        }

        RestIO.instance.Request<EmailsS[]>
                            (
                                 "Emails",
                                 "SendEmails",
                                 messages,
                                 new Action<object, System.Exception, object>[] { this.SendToAllCallback, callback },
                                  userState,
                                  displayLoader,
                                  false, RestIO.RESTMethod.POST
                            );
    }

    private void SendToAllCallback(object obj, Exception error, object userState)
    {
        if (error == null)
        {
            UnityEngine.Debug.Log("messages sent");
        }
        else
        {
            UnityEngine.Debug.Log("send to all error : " + error.Message);
        }
    }

    /// <summary>
    /// Same attachment handling as SendToAll, for a single message.
    /// </summary>
    public void Send(EmailsS msg, Action<object, Exception, object> callback, object userState, bool displayLoader)
    {
        if(msg.attachment != null)
        {
            msg.attachmentJson = JsonConvert.SerializeObject(msg.attachment);
        }

        RestIO.instance.Request<EmailsS>
                            (
                                 "Emails",
                                 "SendEmail",
                                 msg,
                                 new Action<object, System.Exception, object>[] { this.SendCallback, callback },
                                  userState,
                                  displayLoader,
                                  false, RestIO.RESTMethod.POST
                            );
    }

    private void SendCallback(object obj, Exception error, object userState)
    {
        if (error == null)
        {
            UnityEngine.Debug.Log("message sent");
        }
        else
        {
            UnityEngine.Debug.Log("send message error : " + error.Message);
        }
    }

    public void Delete(EmailsS msg, Action<object, Exception, object> callback, object userState, bool displayLoader)
    {
        RestIO.instance.Request<EmailsS>
                            (
                                 "Emails",
                                 "DeleteEmail",
                                 msg,
                                 new Action<object, System.Exception, object>[] { this.DeleteCallback, callback },
                                  userState,
                                  displayLoader,
                                  false, RestIO.RESTMethod.POST
                            );
    }

    private void DeleteCallback(object obj, Exception error, object userState)
    {
        if (error == null)
        {
            UnityEngine.Debug.Log("message deleted");
        }
        else
        {
            UnityEngine.Debug.Log("delete message error : " + error.Message);
        }
    }

    /// <summary>
    /// Ignores param and fetches all mail for the current user with a GET.
    /// </summary>
    public override void UpdateSO(object[] param, Action<object, Exception, object> callback, object userState, bool displayLoader)
    {
        RestIO.instance.Request<EmailsS[]>
                        (
				             "Emails",
				             "GetEmails",
				             GameManager.instance.playerProfil.user.userId,
				             new Action<object, System.Exception, object>[] { this.GetEmailsCallback, callback },
				             userState, displayLoader,
				             true, RestIO.RESTMethod.GET
				        );
    }

    private void GetEmailsCallback(object obj, Exception error, object userState)
    {
        if (error == null)
        {
            // A null or mistyped reply only logs and keeps the current list.
            if (obj != null && obj is EmailsS[])
            {
                // The list is rebuilt from scratch on each fetch, so listeners of incomming see
                // every stored message again, not only new ones.
                list.Clear();

                EmailsS[] emails = (EmailsS[])obj;

                for (int i = 0; i < emails.Length; i++)
                {
                    // Only non-empty JSON is parsed; other messages keep attachment as received.
                    if (!String.IsNullOrEmpty(emails[i].attachmentJson))
                    {
                        emails[i].attachment = JsonConvert.DeserializeObject<EmailsS.Attachment>(emails[i].attachmentJson);
                    }
                    this.Add(emails[i]);
                }
            }
            else
            {
                UnityEngine.Debug.Log("message is null");
            }
        }
        else
        {
            UnityEngine.Debug.Log("messages error " + error.Message + " " + error.StackTrace);
        }
    }

    public override void Add(BaseC item)
    {
        this.list.Add((EmailsS)item);
        if (incomming != null)
        {
            incomming.Invoke((EmailsS)item);
        }
    }

    public override void Remove(BaseC item)
    {
        // The delete request has no callback and shows the loader; the local entry is removed at
        // once, even if the request later fails.
        this.Delete((EmailsS)item, null, null, true);
        this.list.Remove((EmailsS)item);
    }

    public override byte[] SerializeSet()
    {
        return ObjectSerializer.ObjectToByteArray(list);
    }

    public override void DeserializeSet(byte[] data)
    {
        list = (List<EmailsS>)ObjectSerializer.ByteArrayToObject(data);
    }

    /// <summary>
    /// Entry point for a message pushed to this client; routing through Add makes incomming fire.
    /// </summary>
    internal void ReceiveMessage(EmailsS msg)
    {
        this.Add(msg);
    }
}
