// Stand-in for Google Play Games (GooglePlayGames): sign-in succeeds with a local user unless a test sets signInSucceeds = false; the platform's achievements are those a test keeps in achievements; nothing is sent anywhere.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Events;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static bool signInSucceeds = true;
        public static string localUserId = "local-player";

        private static PlayGamesPlatform _instance;
        private readonly PlayGamesLocalUser _localUser = new PlayGamesLocalUser();
        private readonly EventsClient _events = new EventsClient();

        public static PlayGamesPlatform Instance { get { return _instance ?? (_instance = new PlayGamesPlatform()); } }

        public static PlayGamesPlatform Activate() { return Instance; }

        public ILocalUser localUser { get { return _localUser; } }
        public IEventsClient Events { get { return _events; } }

        public void Authenticate(Action<bool> callback, bool silent) { _localUser.Authenticate(callback); }

        public bool IsAuthenticated() { return _localUser.authenticated; }

        public string GetIdToken() { return IsAuthenticated() ? "id-token-" + localUserId : null; }

        public void SignOut() { _localUser.authenticated = false; }

        /// <summary>
        /// The platform's achievements by id, with the player's progress (none unless a test keeps some).
        /// </summary>
        public static readonly Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();

        /// <summary>
        /// The kept achievement of that id, or null.
        /// </summary>
        public Achievement GetAchievement(string achievementId)
        {
            Achievement achievement;
            return achievements.TryGetValue(achievementId, out achievement) ? achievement : null;
        }

        /// <summary>
        /// Google Play Games adds the steps to the achievement; here nothing changes, not even
        /// achievements, and the callback only reports sign-in.
        /// </summary>
        public void IncrementAchievement(string achievementId, int steps, Action<bool> callback) { callback(IsAuthenticated()); }

        public void ReportProgress(string achievementId, double progress, Action<bool> callback) { callback(IsAuthenticated()); }

        public void LoadUsers(string[] userIds, Action<IUserProfile[]> callback) { callback(new IUserProfile[0]); }

        private class EventsClient : IEventsClient
        {
            /// <summary>
            /// Google Play Games records the increment; this stub ignores both arguments.
            /// </summary>
            public void IncrementEvent(string eventId, uint stepsToIncrement) { }
        }
    }

    public class PlayGamesLocalUser : ILocalUser
    {
        public bool authenticated { get; internal set; }
        public string id { get { return authenticated ? PlayGamesPlatform.localUserId : string.Empty; } }
        public string userName { get { return authenticated ? "Local Player" : string.Empty; } }
        public UserState state { get { return UserState.Online; } }
        public Texture2D image { get { return null; } }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = PlayGamesPlatform.signInSucceeds;
            callback(authenticated);
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class Achievement
    {
        public string Id;
        public string Name;
        public string Description;
        public bool IsIncremental;
        public bool IsUnlocked;
        public int CurrentSteps;
        public int TotalSteps;
    }
}

namespace GooglePlayGames.BasicApi.Events
{
    public interface IEventsClient
    {
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public interface ISavedGameClient { }
}
