/*
 * Mirrors Google Play Games achievements into the game's own achievement list. Once GplayManager
 * announces authentication, it copies name, description, progress and unlocked flag for every
 * listed achievement, then hands on to the base class. UpdateAchievement sends progress to Play
 * Games for an achievement object obtained from GetAchievement. It also updates the local copy at
 * once with the expected result.
 */
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;

public class GoogleAchievements : AchievementBase
{

    void Start()
    {
        // OnAuthenticated runs only when GplayManager raises this event after Start has
        // subscribed.
        GplayManager.instance.authenticatedEvent += OnAuthenticated;
    }

    protected override void OnAuthenticated()
    {
        if (PlayGamesPlatform.Instance.IsAuthenticated())
        {
            if (SmoothSceneLoader.instance != null)
                SmoothSceneLoader.instance.sceneLoaded += OnLevelWasLoaded;

			GooglePlayGames.BasicApi.Achievement data;
            for (int cpt = 0; cpt < GameManager.instance.achievements.list.Count; ++cpt)
            {
                data = PlayGamesPlatform.Instance.GetAchievement(GameManager.instance.achievements.list[cpt].unicID);
                // Achievements that Play Games does not return are left as they were.
                if (data != null)
                {
                    // The stored progress is a ratio, e.g. 3 of 10 steps gives 0.3; one with no steps
                    // (not incremental) is done or not.
                    GameManager.instance.achievements.list[cpt].FullUpdate(data.Name, data.Description, data.TotalSteps != 0 ? (float)data.CurrentSteps / (float)data.TotalSteps : (data.IsUnlocked ? 1f : 0f), data.IsUnlocked);
                }
            }

            base.OnAuthenticated();
        }
        else
        {
            Debug.LogWarning("GoogleAchievements:Start:Play games not authenticate.");
        }
    }

	public override object GetAchievement(string unicId)
	{
		return PlayGamesPlatform.Instance.GetAchievement(unicId);
	}

	public override void UpdateAchievement(object achievement, int steps = 1, Action<bool> callBack = null)
	{
		GooglePlayGames.BasicApi.Achievement googleAchievement = (GooglePlayGames.BasicApi.Achievement)achievement;

		// When not signed in, only a warning is logged and the callback is never called.
		if (PlayGamesPlatform.Instance.IsAuthenticated())
		{
            if (callBack == null)
                callBack = UpdateAchievementDefaultCallback;
			// A missing or already unlocked achievement reports false without contacting Play
			// Games.
			if (achievement != null && !googleAchievement.IsUnlocked)
			{
				if (googleAchievement.IsIncremental)
				{
					PlayGamesPlatform.Instance.IncrementAchievement(googleAchievement.Id, steps, (bool state) =>
					{
                        // The result is worked out from the cached counts, not from state. With 8
                        // of 10 steps done and steps 2, 8 + 2 >= 10 gives true.
                        callBack(googleAchievement.CurrentSteps + steps >= googleAchievement.TotalSteps);
					});

				}
				else
				{
					// A non-incremental achievement is unlocked in one go by reporting 100
					// percent.
					PlayGamesPlatform.Instance.ReportProgress(googleAchievement.Id, 100f, callBack);
				}
				if (GameManager.instance != null)
				{
					AchievementItem csharpAchievement = GameManager.instance.achievements.list.Find(ac => ac.unicID == googleAchievement.Id);
					if (csharpAchievement != null)
					{
						// The local copy is updated right away from the cached counts, without
						// waiting for the Play Games callback. For example, 8 + 2 of 10 gives 1
						// and marks it done.
						float progress = Mathf.Clamp01((float)(googleAchievement.CurrentSteps + steps) / (float)googleAchievement.TotalSteps);
						csharpAchievement.SimpleUpdate(progress, progress == 1f);
					}
				}
			}
			else
			{
				callBack(false);
			}
		}
		else
		{
			Debug.LogWarning("GoogleAchievements:UpdateAchievement:Play games not authenticate.");
		}
	}

    private void UpdateAchievementDefaultCallback(bool success)
    {
        Debug.Log("UpdateAchievement " + (success ? "sucess !":"failed..."));
    }

}
