using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The daily rewards and the player's place among them, from the server ("DailyRewards").
/// </summary>
[Serializable]
public class DailyRewards : MultiItemSO
{
    public List<DailyReward> list = new List<DailyReward>();
    /// <summary>
    /// Set on the account's first connection, when there is no daily step to fetch yet.
    /// </summary>
    public bool firstConnection;
    public int currentStep;
    public bool taken;

    public override void Add(BaseC item)
    {
        list.Add((DailyReward)item);
    }

    public override void Remove(BaseC item)
    {
        list.Remove((DailyReward)item);
    }

    public override void UpdateSO(object[] param, Action<object, Exception, object> callback, object userState, bool displayLoader = true)
    {
        RestIO.instance.Request<DailyRewardsS[]>("DailyRewards", "GetDailyRewards", GameManager.instance.playerProfil.user.userId,
            new Action<object, Exception, object>[] { UpdateSOCallback, callback }, userState, displayLoader, true, RestIO.RESTMethod.GET);
    }

    private void UpdateSOCallback(object obj, Exception error, object userState)
    {
        DailyRewardsS[] rewards = obj as DailyRewardsS[];
        if (error != null || rewards == null)
        {
            Debug.LogWarning("Daily rewards not updated : " + (error != null ? error.Message : "no answer"));
            return;
        }
        list = new List<DailyReward>();
        foreach (DailyRewardsS reward in rewards)
        {
            list.Add(reward.Convert());
        }
    }

    /// <summary>
    /// Fetches the player's step in the daily rewards and whether today's is taken.
    /// </summary>
    public void GetDailyStep(object[] param, Action<object, Exception, object> callback, object userState, bool displayLoader = true)
    {
        RestIO.instance.Request<UserDailyRewardsS>("DailyRewards", "GetDailyStep", GameManager.instance.playerProfil.user.userId,
            new Action<object, Exception, object>[] { GetDailyStepCallback, callback }, userState, displayLoader, true, RestIO.RESTMethod.GET);
    }

    private void GetDailyStepCallback(object obj, Exception error, object userState)
    {
        UserDailyRewardsS step = obj as UserDailyRewardsS;
        if (error == null && step != null)
        {
            currentStep = step.step;
            taken = step.taken;
        }
    }
}
