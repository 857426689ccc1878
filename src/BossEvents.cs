/*
 * Tracks the current boss event for the player. UpdateSO fetches the boss from the server and
 * rebuilds boss, participants and groupBoss, while SetBoss sets only boss from an already loaded
 * BossS; both push maxLife to GameManager's spiritStats. The pool number chooses both the AI
 * profile and the level label, and the player's daily entries are read from groupBoss. Score,
 * entry and rank calls all key on boss.id and the current user id, so boss should be loaded before
 * they are used.
 */
using System;
using UnityEngine;
using System.Linq;

public class BossEvents : BaseSO
{
    public BossEvent boss = new BossEvent();

    /// <summary>
    /// One AI profile id per pool; GetAIProfil picks among them by boss.pool.
    /// </summary>
    public int aiProfilIDStep1;
    public int aiProfilIDStep2;
    public int aiProfilIDStep3;
    public int aiProfilIDStep4;
    public int aiProfilIDStep5;
    public int aiProfilIDStep6;

    public GroupBossS[] participants;
    public GroupBossS groupBoss = new GroupBossS();

    /// <summary>
    /// Pools 1 to 5 map to the matching step field; any other pool value, including 0 before a boss
    /// is loaded, falls to aiProfilIDStep6.
    /// </summary>
    public int GetAIProfil()
    {
        if(boss.pool == 1)
        {
            return aiProfilIDStep1;
        }
        else if(boss.pool == 2)
        {
            return aiProfilIDStep2;
        }
        else if (boss.pool == 3)
        {
            return aiProfilIDStep3;
        }
        else if (boss.pool == 4)
        {
            return aiProfilIDStep4;
        }
        else if (boss.pool == 5)
        {
            return aiProfilIDStep5;
        }
        else
        {
            return aiProfilIDStep6;
        }
    }

    /// <summary>
    /// Copies the server boss into a fresh BossEvent marked open; participants and groupBoss keep
    /// their previous values.
    /// </summary>
    public void SetBoss(BossS boss)
    {
        this.boss = new BossEvent()
        {
            id = boss.id,
            maxLife = boss.maxLife,
            currentLife = boss.currentLife,
            pool = boss.pool,
            isOpen = true
        };
        GameManager.instance.spiritStats.SetBossEventStat(boss.maxLife);
    }

    /// <summary>
    /// Ignores param and fetches by the current user id with a GET; UpdateSOCallback is registered
    /// next to the caller's callback so local state is refreshed too.
    /// </summary>
    public override void UpdateSO(object[] param, Action<object, Exception, object> callback, object userState, bool displayLoader = false)
    {
        RestIO.instance.Request<BossS>(
                                "Boss",
                                "GetBoss",
                                GameManager.instance.playerProfil.user.userId,
                                new Action<object, Exception, object>[] { this.UpdateSOCallback, callback },
                                userState, displayLoader,
                                true, RestIO.RESTMethod.GET
                           );
    }

    private void UpdateSOCallback(object obj, Exception error, object userState)
    {
        if (error == null)
        {
            // The is check alone already rejects null; anything other than a BossS only logs a
            // warning and leaves the old state in place.
            if (obj != null && obj is BossS)
            {
                BossS bossCasted = (BossS)obj;
                this.boss = new BossEvent()
                {
                    id = bossCasted.id,
                    maxLife = bossCasted.maxLife,
                    currentLife = bossCasted.currentLife,
                    pool = bossCasted.pool,
                    isOpen = true
                };
                // participants keeps the server's array as received; GetRank reads positions from
                // it.
                participants = bossCasted.participants;
                // SingleOrDefault throws if the player appears twice; a player not yet among the
                // participants gets an empty group.
                groupBoss = bossCasted.participants.SingleOrDefault(g => g.participant.id == GameManager.instance.playerProfil.user.userId) ?? new GroupBossS();
                GameManager.instance.spiritStats.SetBossEventStat(boss.maxLife);
            }
            else
            {
                UnityEngine.Debug.LogWarning("No bossEvents found ");
            }
        }
        else
        {
            UnityEngine.Debug.LogError("bossEvent error : " + error.Message);
        }
    }

    public void ComitScore(int score, object userState, Action<object, Exception, object> callback)
    {
		// Posts boss id, user id and score as a Tripod; the reply goes to UpdateSOCallback, which
		// changes state only if the reply is a BossS, and to the caller's callback.
		RestIO.instance.Request<object>
							(
							"Boss",
							"AddScoreBossLifeBar",
							new Tripod<int,int,int>(boss.id, GameManager.instance.playerProfil.user.userId, score),
 							new Action<object, Exception, object>[] { this.UpdateSOCallback , callback },
							userState,
 							false,
 							true, RestIO.RESTMethod.POST
							);
    }

    private void CommitScoreCallback(object obj, Exception error, object userState)
    {
        if (error == null)
        {
            UnityEngine.Debug.Log("Score sent");
        }
        else
        {
			UnityEngine.Debug.Log("Error Score sent");
        }
    }

    /// <summary>
    /// Integer percent of life left, rounded down: currentLife 2500 of maxLife 10000 gives 250000 /
    /// 10000 = 25. Multiplying as long keeps currentLife * 100 from overflowing int; maxLife must
    /// be nonzero or the division throws.
    /// </summary>
    public int GetPercentHealth()
    {
        long totalLifeModif = boss.currentLife * 100L;
        long totalLifeLevel = totalLifeModif / boss.maxLife;
        return (int)totalLifeLevel;
    }

    /// <summary>
    /// Damage dealt so far, e.g. maxLife 10000 and currentLife 2500 give 7500.
    /// </summary>
    public int GetTotalDamage()
    {
        return boss.maxLife - boss.currentLife;
    }

    /// <summary>
    /// Label for the pool's player level band; as in GetAIProfil, any pool outside 1 to 5 yields
    /// the top band.
    /// </summary>
    public string GetBossLevel()
    {
        if(boss.pool == 1)
        {
            return "Lvl 1 - 10";
        }
        else if(boss.pool == 2)
        {
            return "Lvl 11 - 20";
        }
        else if (boss.pool == 3)
        {
            return "Lvl 21 - 30";
        }
        else if (boss.pool == 4)
        {
            return "Lvl 31 - 40";
        }
        else if (boss.pool == 5)
        {
            return "Lvl 41 - 49";
        }
        else
        {
            return "Lvl 50";
        }
    }
	/// <summary>
	/// Registers the player in the boss event, sending 0 as the third Tripod value. On success
	/// AddEntryCallback stores the returned group as groupBoss.
	/// </summary>
	public void AddEntry(Action<object, Exception, object> callback = null, object userState = null, bool displayLoader = true)
    {
		RestIO.instance.Request<GroupBossS> 
       					 (
						"Boss",
						"AddEntry",             
						new Tripod<int,int,int>(boss.id, GameManager.instance.playerProfil.user.userId, 0),
						new Action<object, Exception, object>[] { this.AddEntryCallback , callback },
						userState,
						displayLoader,
						true, RestIO.RESTMethod.POST
			           );
    }
    /// <summary>
    /// A failed request or a reply that is not a GroupBossS keeps the previous groupBoss.
    /// </summary>
    private void AddEntryCallback(object obj, Exception error, object userState)
    {
        if(error == null)
        {
            if (obj != null && obj is GroupBossS)
            {
                groupBoss = obj as GroupBossS;
            }
        }
    }
    /// <summary>
    /// Entries left out of 3: once more than 24 hours have passed since groupBoss.lastEntry the
    /// count is 3 again, otherwise it is 3 minus entryCount, e.g. entryCount 2 within the window
    /// gives 1. Any entryCount outside 0 to 3 gives 0.
    /// </summary>
    public int GetEntry()
    {
        if ((BKTimerManager.GetDate() - groupBoss.lastEntry).TotalHours > 24)
        {
            return 3;
        }
        else if (groupBoss.entryCount == 3)
        {
            return 0;
        }
        else if (groupBoss.entryCount == 2)
        {
            return 1;
        }
        else if (groupBoss.entryCount == 1)
        {
            return 2;
        }
        else if (groupBoss.entryCount == 0)
        {
            return 3;
        }
        else
        {
            return 0;
        }
    }
    #region Not used but necessary
    public override void Commit(object[] param, Action<object, Exception, object> callback = null, object userState = null, bool displayLoader = true)
    {
    }

    protected override void RestoreSet(object so)
    {
    }
    #endregion

    /// <summary>
    /// Same payload as AddEntry, but only the caller's callback is registered, so groupBoss is not
    /// changed here and the caller receives the reply.
    /// </summary>
    public void SetEntry(Action<object, Exception, object> callback, object userState)
    {
        RestIO.instance.Request<GroupBossS>
                    (
                        "Boss",
                        "SetEntry",
                        new Tripod<int,int,int>(boss.id, GameManager.instance.playerProfil.user.userId, 0),
                        new Action<object, Exception, object>[] { callback },
                        userState,
                        false, true, RestIO.RESTMethod.POST
                    );
    }

    private void SetEntryCallback(object obj, Exception error, object userState)
    {
        if (error == null)
        {
            if (obj != null && obj is GroupBossS)
            {
                groupBoss = obj as GroupBossS;
            }
        }
    }

    /// <summary>
    /// 1-based position of the current user in participants, e.g. index 0 gives rank 1, or -1 if
    /// absent. participants is only set by UpdateSOCallback, so that must have run first.
    /// </summary>
    public int GetRank()
    {
        for(int i = 0; i < participants.Length; i ++)
        {
            if(participants[i].participant.id == GameManager.instance.playerProfil.user.userId)
            {
                return i + 1;
            }
        }
        return -1;
    }
}
