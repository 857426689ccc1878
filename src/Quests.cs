/*
 * Keeps the player's quest list and refreshes it from the server. UpdateQuests asks
 * Quests/GetQuests by GET with the user id and no loader. RestIO runs UpdateQuestsCallback before
 * the caller's callback, so that callback already sees the replaced list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's quests and their progress, from the server ("Quests").
/// </summary>
[Serializable]
public class Quests : MultiItemSO
{
    public List<QuestItem> list = new List<QuestItem>();

    public override void Add(BaseC item)
    {
        list.Add((QuestItem)item);
    }

    public override void Remove(BaseC item)
    {
        list.Remove((QuestItem)item);
    }

    public void UpdateQuests(Action<object, Exception, object> callback)
    {
        RestIO.instance.Request<QuestItem[]>("Quests", "GetQuests", GameManager.instance.playerProfil.user.userId,
            new Action<object, Exception, object>[] { UpdateQuestsCallback, callback }, null, false, true, RestIO.RESTMethod.GET);
    }

    private void UpdateQuestsCallback(object obj, Exception error, object userState)
    {
        QuestItem[] quests = obj as QuestItem[];
        // An error or a missing answer keeps the old list, and the caller's callback still runs
        // after this with that error.
        if (error != null || quests == null)
        {
            Debug.LogWarning("Quests not updated : " + (error != null ? error.Message : "no answer"));
            return;
        }
        list = new List<QuestItem>(quests);
    }
}
