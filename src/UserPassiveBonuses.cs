/*
 * Client copy of the passive bonuses a user owns, kept in step with the UserPassiveBonus service
 * through RestIO. UpdateSO fetches the server's list and reconciles the local one with it.
 * ProvisionBonus and ConsumeBonus change counts locally first, then send one entry through
 * CommitOne or several through CommitSeveral, whose callbacks write server ids and counts back.
 * Entries are matched to server data by id, while provisioning and consuming look them up by
 * passiveBonusId. Each request lists this class's callback before the caller's callback, when
 * there is one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UserPassiveBonuses : MultiItemSO
{
    public List<UserPassiveBonus> list = new List<UserPassiveBonus>();

    public override void Add(BaseC item)
    {
    }

    public override void Remove(BaseC item)
    {
    }

    /// <summary>
    /// Sends a GET for the current user's bonuses, so GameManager's profile must hold the user id
    /// before this is called.
    /// </summary>
    public override void UpdateSO(object[] param, Action<object, Exception, object> callback, object userState, bool displayLoader = true)
    {
        RestIO.instance.Request<UserPassiveBonusS[]>(
            "UserPassiveBonus", 
            "GetPassiveBonus", GameManager.instance.playerProfil.user.userId,
            new Action<object, Exception, object>[] { UpdateSOCallback, callback }, 
            userState, 
            displayLoader, 
            true,
            RestIO.RESTMethod.GET);
    }

    private void UpdateSOCallback(object obj, Exception error, object userState)
    {
        if (error == null)
        {
            UserPassiveBonusS[] bonus = obj as UserPassiveBonusS[];
            if (bonus != null && obj != null)
            {
                // An empty server list clears everything, including isDefault entries that the
                // loop below would otherwise keep.
                if(bonus.Length == 0)
                {
                    list.Clear();
                }

                // Drops local entries missing from the response unless they are isDefault; i--
                // keeps the index on the element that moved into the removed slot. For example,
                // local ids 1, 2 and 3 with a response holding only 2 leave just 2 when none of
                // them are default.
                for (int i = 0; i < list.Count; i++)
                {
                    UserPassiveBonusS match = Array.Find(bonus, (e) => (e.id == list[i].id));
                    if (match == null)
                    {
                        if (!list[i].isDefault)
                        {
                            list.RemoveAt(i);
                            i--;
                        }                      
                    }
                }

                // Every server entry then updates the matching local count or is appended.
                for (int i = 0; i < bonus.Length; i++)
                {
                    UpdatePassiveBonus(bonus[i]);
                }
            }
            else
            {
                // Reached when the response is not a UserPassiveBonusS array; the local list stays
                // as it was.
                Debug.LogWarning("No user passive bonus found ");
            }
        }
        else
        {
            Debug.LogError("user passive bonus error : " + error.Message);
        }
    }

    /// <summary>
    /// Matched by server id; an existing entry takes only the new count and keeps its
    /// passiveBonusId.
    /// </summary>
    private void UpdatePassiveBonus(UserPassiveBonusS passiveBonus)
    {
        var toUpdate = list.Find(b => b.id == passiveBonus.id);
        if (toUpdate != null)
        {
            toUpdate.count = passiveBonus.count;
        }
        else
        {
            toUpdate = new UserPassiveBonus
            {
                id = passiveBonus.id,
                passiveBonusId = passiveBonus.passiveBonusId,
                count = passiveBonus.count
            };
            list.Add(toUpdate);
        }
    }

    /// <summary>
    /// Lowers the local count at once and commits it with no caller callback and no loader; when
    /// the user lacks that bonus nothing happens.
    /// </summary>
    public void ConsumeBonus(int bonusID)
    {
        var toConsume = list.Find(b => b.passiveBonusId == bonusID);
        if (toConsume != null)
        {
            toConsume.count--;
            CommitOne(toConsume, null, false);
        }
    }

    /// <summary>
    /// If the user already owns this passiveBonusId, the count is added to that entry, which is
    /// then committed. Otherwise the item itself is sent, and CommitOneCallback gives it the
    /// server's id and adds it to the list.
    /// </summary>
    public void ProvisionBonus(UserPassiveBonus item, System.Action<object, System.Exception, object> callback, bool displayLoader = true)
    {
        var toUpdate = list.Find(b => b.passiveBonusId == item.passiveBonusId);
        if (toUpdate != null)
        {
            toUpdate.count += item.count;
            CommitOne(toUpdate, callback, displayLoader);
        }
        else
        {
            // Provisional id, list count plus one, for example 4 with three entries; the server's
            // reply supplies the id the item keeps.
            item.id = list.Count + 1;
            CommitOne(item, callback, displayLoader);
        }
    }

    /// <summary>
    /// Batches all changes into one request. Duplicates of a bonus not yet owned are merged into
    /// one entry, whose count rises by each duplicate's count.
    /// </summary>
    public void ProvisionBonus(UserPassiveBonus[] items, System.Action<object, System.Exception, object> callback)
    {
        List<UserPassiveBonusS> tmpList = new List<UserPassiveBonusS>();
        for (int i = 0; i < items.Length; i++)
        {
            // An owned bonus has its local count raised before sending, and it is queued once per
            // matching item, so two items for the same owned bonus queue it twice.
            var toUpdate = list.Find(b => b.passiveBonusId == items[i].passiveBonusId);
            if (toUpdate != null)
            {
                toUpdate.count += items[i].count;
                tmpList.Add(toUpdate.ConvertForServer());
            }
            else
            {
                // New bonuses are not added to the list here, so all of them get the same
                // provisional id; the server's reply assigns the real ids.
                items[i].id = list.Count + 1;
                var match = tmpList.Find(b => b.passiveBonusId == items[i].passiveBonusId);
                if(match == null)
                {
                    tmpList.Add(items[i].ConvertForServer());
                }
                else
                {
                    match.count += items[i].count;
                }
            }
        }

        CommitSeveral(tmpList.ToArray(), callback);
    }
    
    /// <summary>
    /// Posts the batch with the loader always shown; the items also go as userState so the callback
    /// can pair each reply entry with the request entry at the same index.
    /// </summary>
    public void CommitSeveral(UserPassiveBonusS[] items, System.Action<object, System.Exception, object> callback = null)
    {
        if (callback != null)
        {
            RestIO.instance.Request<UserPassiveBonusS[]>(
                "UserPassiveBonus", 
                "AddOrUpdateSeveral", 
                items,
                new Action<object, Exception, object>[] { CommitSeveralCallback, callback },
                items,
                true,
                true,
                RestIO.RESTMethod.POST);
        }
        else
        {
            RestIO.instance.Request<UserPassiveBonusS[]>(
                "UserPassiveBonus",
                "AddOrUpdateSeveral", 
                items,
                new Action<object, Exception, object>[] { CommitSeveralCallback },
                items,
                true,
                true,
                RestIO.RESTMethod.POST);
        }
    }

    private void CommitSeveralCallback(object result, Exception error, object userState)
    {
        if (error == null) {
            UserPassiveBonusS[] itemResult = result as UserPassiveBonusS[];
            UserPassiveBonusS[] userSs = userState as UserPassiveBonusS[];
            if (result != null && itemResult is UserPassiveBonusS[]) {
                for (int i = 0; i < itemResult.Length; i++)
                {
                    // Pairing is by position: reply entry i goes with request entry i. An unknown
                    // id adds a local entry built from the request's passiveBonusId and count, and
                    // a known id leaves its local entry unchanged.
                    UserPassiveBonus toUpdate = list.Find(b => b.id == itemResult[i].id);
                    if(toUpdate == null)
                    {
                        userSs[i].id = itemResult[i].id;
                        list.Add(new UserPassiveBonus {
                            id = userSs[i].id,
                            passiveBonusId = userSs[i].passiveBonusId,
                            count = userSs[i].count
                        });
                    }

                    // The server count is written to the request entry, not to the local list
                    // entry.
                    userSs[i].count = itemResult[i].count;
                }
            }
            else {
                Debug.LogWarning("PassiveBonus commit is null");
            }
        }
        else {
            Debug.LogError("PassiveBonus commit Error : " + error.Message + "\n" + error.StackTrace);
        }
    }

    /// <summary>
    /// Posts the server form of one entry and passes the local object as userState so the callback
    /// can update that object in place.
    /// </summary>
    public void CommitOne(UserPassiveBonus item, System.Action<object, System.Exception, object> callback = null, bool displayLoader = true)
    {
        if (callback != null)
        {
            RestIO.instance.Request<UserPassiveBonusS>(
                "UserPassiveBonus", 
                "AddOrUpdate", 
                item.ConvertForServer(),
                new Action<object, Exception, object>[] { CommitOneCallback, callback },
                item,
                displayLoader,
                true,
                RestIO.RESTMethod.POST);
        }
        else
        {
            RestIO.instance.Request<UserPassiveBonusS>(
                "UserPassiveBonus",
                "AddOrUpdate", 
                item.ConvertForServer(),
                new Action<object, Exception, object>[] { CommitOneCallback },
                item,
                displayLoader,
                true,
                RestIO.RESTMethod.POST);
        }
    }

    private void CommitOneCallback(object result, Exception error, object userState)
    {
        if (error == null) {
            UserPassiveBonus item = userState as UserPassiveBonus;
            UserPassiveBonusS itemResult = result as UserPassiveBonusS;
            if (result != null && result is UserPassiveBonusS) {
                // An unknown server id means a new bonus, so the local object takes that id and
                // joins the list; in either case its count is then set to the server's.
                UserPassiveBonus toUpdate = list.Find(b => b.id == itemResult.id);
                if(toUpdate == null)
                {
                    item.id = itemResult.id;
                    list.Add(item);
                }
                item.count = itemResult.count;
            }
            else {
                Debug.LogWarning("PassiveBonus commit is null");
            }
        }
        else {
            Debug.LogError("PassiveBonus commit Error : " + error.Message + "\n" + error.StackTrace);
        }
    }
}
