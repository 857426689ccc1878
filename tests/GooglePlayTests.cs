/*
 * Sets PlayGamesPlatform's static sign-in switch and achievement table before a run, then checks
 * what the game counts or shows. A sent energy raises its event only when sign-in succeeds;
 * signed-in achievements take their names and progress from the platform, while a failed sign-in
 * keeps the game's own. Both tests restore these statics in finally, because they outlive the run.
 */
using System;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using Xunit;

/// <summary>
/// Job 22: the Google Play events that the game counts and the achievements that sign-in brings.
/// </summary>
public class GooglePlayTests
{
    [Fact]
    public void SentEnergyCountsItsEventOnlyWhenSignedIn()
    {
        var counted = new List<string>();
        // Every increment the game reports is recorded as "id steps"; the handler is removed in
        // finally so later tests do not add to this list.
        Action<string, int> record = (id, steps) => counted.Add(id + " " + steps);
        GoogleEvents.eventIncremented += record;
        try
        {
            using (var run = new GameRun())
            {
                // Two players in one run, signed in first and then with a failing sign-in, each
                // sending energy to its own hub-connected friend.
                foreach (bool signedIn in new[] { true, false })
                {
                    PlayGamesPlatform.signInSucceeds = signedIn;
                    int player = FriendsTests.NewPlayer(run, (signedIn ? "in" : "out") + "@example.com");
                    int friend = (int)FriendsTests.AcceptedFriend(run, signedIn ? "bob" : "dan", player)["id"];
                    // The object is not kept; what matters is the constructor's wait until the
                    // friend's hub connection is registered.
                    new FriendsTests.HubFriend(run, friend);
                    FriendsTests.OpenFriends(run);
                    string energy = "Canvas/Friends/List/" + (signedIn ? "bob" : "dan") + "/Energy";
                    run.Until(() => GameObject.Find(energy) != null, "the friend's row");
                    run.Do("press " + energy);
                    // Waiting on the sender's battlePoint makes sure the gift was handled before
                    // the next pass or the assertion.
                    run.Until(() => (int?)run.server.Store.Profile(player)["battlePoint"] == 1, "the energy sent");
                }
            }
            // Exactly one increment of 1, from the signed-in player only.
            Assert.Equal(new[] { "GPG_EVENT_ID_ENERGY_SENDED 1" }, counted);
        }
        finally
        {
            GoogleEvents.eventIncremented -= record;
            PlayGamesPlatform.signInSucceeds = true;
        }
    }

    [Fact]
    public void SignInGivesTheAchievementsTheirProgressAndAFailedOneLeavesThemAsLoaded()
    {
        // Incremental at 3 of 10 steps: signed in, the game shows "So generous" and 3 / 10 = 0.3;
        // after a failed sign-in it shows its own "Generous" at 0.
        PlayGamesPlatform.achievements["GPG_ACHIEVEMENT_GENEROUS"] = new Achievement { Id = "GPG_ACHIEVEMENT_GENEROUS", Name = "So generous", Description = "Send energy to 10 friends",
                                                                                      IsIncremental = true, CurrentSteps = 3, TotalSteps = 10 };
        // Unlocked at 1 of 1: progress 1 and unlocked when signed in, otherwise locked at 0.
        PlayGamesPlatform.achievements["GPG_ACHIEVEMENT_FIRST_VICTORY"] = new Achievement { Id = "GPG_ACHIEVEMENT_FIRST_VICTORY", Name = "First victory", Description = "Win a fight",
                                                                                           CurrentSteps = 1, TotalSteps = 1, IsUnlocked = true };
        // Not incremental: no steps at all.
        PlayGamesPlatform.achievements["GPG_ACHIEVEMENT_COLLECTOR"] = new Achievement { Id = "GPG_ACHIEVEMENT_COLLECTOR", Name = "Collector", Description = "Unlock every spirit" };
        try
        {
            using (var run = new GameRun())
            {
                foreach (bool signedIn in new[] { true, false })
                {
                    PlayGamesPlatform.signInSucceeds = signedIn;
                    // Each pass restarts on a new device; the achievement list is already filled
                    // when the sign-in choice shows.
                    run.Start();
                    run.Until(() => run.launcher.newOrRestorePopUp.triggersSet.Contains("Show"), "the sign-in choice");
                    List<AchievementItem> list = GameManager.instance.achievements.list;
                    Assert.Equal(signedIn ? "So generous" : "Generous", list[1].name);
                    Assert.Equal(signedIn ? 0.3f : 0f, list[1].progress, 3);
                    Assert.False(list[1].unlocked);
                    Assert.Equal(signedIn, list[0].unlocked);
                    Assert.Equal(signedIn ? 1f : 0f, list[0].progress);
                    // The achievement without steps stays at 0 either way.
                    Assert.Equal(0f, list[2].progress);
                }
            }
        }
        finally
        {
            // Clears the table so later tests start without these entries.
            PlayGamesPlatform.achievements.Clear();
            PlayGamesPlatform.signInSucceeds = true;
        }
    }
}
