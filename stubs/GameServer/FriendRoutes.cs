// Stand-in for the game's server: friendships (request, accept, delete), the friends list and the profile search.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// A friendship is one record {userId: who asked, friendId: who was asked, userAcceptedId,
    /// friendAcceptedId (0 until accepted), gifts: {senderId: date}}. A player's friends are the
    /// accepted friendships and the requests made to him, each seen as a FriendsS from his side:
    /// the friend's profile, his signalId and isConnected from the hub, lastSentGift (his last gift
    /// to that friend) and the server's now.
    /// </summary>
    public static class FriendRoutes
    {
        public const int MaxFriends = 50;

        /// <summary>
        /// Where the level curve is anchored: level, xp (levels between are linear).
        /// </summary>
        private static readonly int[,] LevelSteps = { { 1, 0 }, { 5, 10000 }, { 10, 40000 }, { 15, 106333 }, { 20, 237954 }, { 25, 432825 }, { 30, 1000000 }, { 35, 1562500 }, { 40, 2194787 }, { 45, 2777778 }, { 50, 3429355 } };

        public static void Register(Dictionary<string, Func<Request, object>> routes)
        {
            routes["Friends/Get"] = r => FriendsOf(r, r.InputId);
            routes["Friends/Add"] = Add;
            routes["Friends/Accept"] = Accept;
            routes["Friends/Delete"] = Delete;
            routes["profil/GetProfils"] = GetProfils;
        }

        private static List<JObject> Friendships(Request r)
        {
            return r.Store.Set(0, "friendships");
        }

        private static JObject Between(Request r, int a, int b)
        {
            return Friendships(r).FirstOrDefault(f => (int)f["userId"] == a && (int)f["friendId"] == b || (int)f["userId"] == b && (int)f["friendId"] == a);
        }

        private static JObject[] FriendsOf(Request r, int userId)
        {
            return Friendships(r).Where(f => (int)f["friendId"] == userId || (int)f["userId"] == userId && (int)f["friendAcceptedId"] != 0)
                .Select(f => Seen(r, userId, (int)f["userId"] == userId ? (int)f["friendId"] : (int)f["userId"], f)).ToArray();
        }

        /// <summary>
        /// The profile of friendId as userId sees it, through their friendship (null: none).
        /// </summary>
        private static JObject Seen(Request r, int userId, int friendId, JObject friendship)
        {
            JObject profil = r.Store.Profile(friendId);
            string signalId = HubRoutes.SignalIdOf(r.Server, friendId);
            return new JObject
            {
                ["id"] = friendId,
                ["name"] = profil["name"],
                ["gameId"] = profil["gameId"],
                ["tokenid"] = profil["tokenid"],
                ["avatarId"] = profil["avatarId"] ?? 0,
                ["playerLevel"] = Level((float?)profil["level"]?["xp"] ?? 0f),
                ["rank"] = profil["stats"]?["Rank"] ?? 0,
                ["totalBattles"] = profil["totalBattles"] ?? 0,
                ["totalWins"] = profil["totalWins"] ?? 0,
                ["signalId"] = signalId,
                ["isConnected"] = signalId != null,
                ["userAcceptedId"] = friendship?["userAcceptedId"] ?? 0,
                ["friendAcceptedId"] = friendship?["friendAcceptedId"] ?? 0,
                ["lastSentGift"] = friendship?["gifts"]?[userId.ToString()],
                ["now"] = DateTime.UtcNow,
            };
        }

        internal static int Level(float xp)
        {
            int level = 1;
            for (int i = 1; i < LevelSteps.GetLength(0); i++)
            {
                int fromLevel = LevelSteps[i - 1, 0], fromXp = LevelSteps[i - 1, 1];
                for (int l = fromLevel + 1; l <= LevelSteps[i, 0]; l++)
                {
                    if (fromXp + (LevelSteps[i, 1] - fromXp) * (float)(l - fromLevel) / (LevelSteps[i, 0] - fromLevel) <= xp)
                    {
                        level = l;
                    }
                }
            }
            return level;
        }

        /// <summary>
        /// Input [userId, friendId]: userId asks friendId. Refused (Exist) when they are already
        /// friends or asked, or when either has MaxFriends friends. Answers the friend as seen by userId.
        /// </summary>
        private static object Add(Request r)
        {
            int userId = (int)r.Input[0], friendId = (int)r.Input[1];
            r.Store.Profile(friendId);
            if (Between(r, userId, friendId) != null || FriendsOf(r, userId).Length >= MaxFriends || FriendsOf(r, friendId).Length >= MaxFriends)
            {
                throw ServerError.Exist("No new friendship between " + userId + " and " + friendId);
            }
            JObject friendship = new JObject { ["userId"] = userId, ["friendId"] = friendId, ["userAcceptedId"] = userId, ["friendAcceptedId"] = 0, ["gifts"] = new JObject() };
            Friendships(r).Add(friendship);
            return Seen(r, userId, friendId, friendship);
        }

        /// <summary>
        /// Input [userId, friendId]: userId accepts the request of friendId. Answers userId's friends.
        /// </summary>
        private static object Accept(Request r)
        {
            int userId = (int)r.Input[0], friendId = (int)r.Input[1];
            JObject friendship = Between(r, userId, friendId);
            if (friendship == null || (int)friendship["friendId"] != userId)
            {
                throw ServerError.NotExist("No request from " + friendId + " to " + userId);
            }
            friendship["friendAcceptedId"] = userId;
            return FriendsOf(r, userId);
        }

        /// <summary>
        /// Input [userId, friendId]: the friendship or request between them ends. Answers userId's friends.
        /// </summary>
        private static object Delete(Request r)
        {
            int userId = (int)r.Input[0], friendId = (int)r.Input[1];
            if (!Friendships(r).Remove(Between(r, userId, friendId)))
            {
                throw ServerError.NotExist("No friendship between " + userId + " and " + friendId);
            }
            return FriendsOf(r, userId);
        }

        /// <summary>
        /// Input ProfilS {gameId}: that player as seen by the caller (the "UserId" header).
        /// </summary>
        private static object GetProfils(Request r)
        {
            JObject profil = r.Store.Profiles.Values.FirstOrDefault(p => (string)p["gameId"] == (string)r.Input["gameId"]);
            if (profil == null)
            {
                throw ServerError.NotExist("No player with game id " + r.Input["gameId"]);
            }
            return Seen(r, r.UserId, (int)profil["id"], Between(r, r.UserId, (int)profil["id"]));
        }

        /// <summary>
        /// A friend's gift mail (type 2) sent: the date of the sender's last gift to that friend.
        /// </summary>
        public static void GiftSent(Request r, JObject mail)
        {
            JObject friendship = Between(r, (int)mail["senderId"], (int)mail["destinationId"]);
            if ((int)mail["type"] == 2 && friendship != null)
            {
                friendship["gifts"][(string)mail["senderId"]] = mail["currentDate"];
            }
        }
    }
}
