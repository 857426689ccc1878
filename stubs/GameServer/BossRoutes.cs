// Stand-in for the game's server: the boss event (the shared boss, its participants' entries and damage).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// One boss at a time, shared by every player: {id, maxLife}; its life left is maxLife less the
    /// damage that its participants have sent. A participant is {bossId, userId, score (damage
    /// done), entryCount (entries used since lastEntry's day began), lastEntry}; a player joins
    /// when he first asks for the boss. Three entries a day; one bought gives an entry back.
    /// </summary>
    public static class BossRoutes
    {
        public const int BossLife = 50000;
        public const int Entries = 3;

        public static void Register(Dictionary<string, Func<Request, object>> routes)
        {
            routes["Boss/GetBoss"] = r => Boss(r, r.InputId);
            routes["Boss/AddEntry"] = AddEntry;
            routes["Boss/SetEntry"] = SetEntry;
            routes["Boss/AddScoreBossLifeBar"] = AddScore;
        }

        private static JObject Current(Request r)
        {
            List<JObject> bosses = r.Store.Set(0, "bosses");
            if (bosses.Count == 0)
            {
                bosses.Add(new JObject { ["id"] = r.Store.NewId(), ["maxLife"] = BossLife });
            }
            return bosses[0];
        }

        /// <summary>
        /// The participant userId of the boss (bossId 0: the current one), joined if new.
        /// </summary>
        private static JObject Participant(Request r, int userId, int bossId = 0)
        {
            JObject boss = Current(r);
            if (bossId != 0 && bossId != (int)boss["id"])
            {
                throw ServerError.NotExist("No boss with id " + bossId);
            }
            r.Store.Profile(userId);
            List<JObject> participants = r.Store.Set((int)boss["id"], "bossparticipants");
            JObject participant = participants.FirstOrDefault(p => (int)p["userId"] == userId);
            if (participant == null)
            {
                participant = new JObject { ["userId"] = userId, ["score"] = 0, ["entryCount"] = 0, ["lastEntry"] = DateTime.MinValue };
                participants.Add(participant);
            }
            return participant;
        }

        /// <summary>
        /// A participant as GroupBossS: his profile, score, entries.
        /// </summary>
        private static JObject Group(Request r, JObject participant)
        {
            return new JObject
            {
                ["participant"] = r.Store.Profile((int)participant["userId"]),
                ["score"] = participant["score"],
                ["entryCount"] = participant["entryCount"],
                ["lastEntry"] = participant["lastEntry"],
            };
        }

        /// <summary>
        /// The boss as BossS, for userId: his pool is his level's tenth (1 for 1-10... 5 for 41-49,
        /// 6 at 50); participants by score, highest first.
        /// </summary>
        private static JObject Boss(Request r, int userId)
        {
            Participant(r, userId);
            JObject boss = Current(r);
            List<JObject> participants = r.Store.Set((int)boss["id"], "bossparticipants");
            int level = FriendRoutes.Level((float?)r.Store.Profile(userId)["level"]?["xp"] ?? 0f);
            return new JObject
            {
                ["id"] = boss["id"],
                ["maxLife"] = boss["maxLife"],
                ["currentLife"] = Math.Max(0, (int)boss["maxLife"] - participants.Sum(p => (int)p["score"])),
                ["pool"] = level == 50 ? 6 : (level - 1) / 10 + 1,
                ["participants"] = new JArray(participants.OrderByDescending(p => (int)p["score"]).Select(p => Group(r, p))),
            };
        }

        /// <summary>
        /// Input Tripod {first: boss id, second: user id}.
        /// </summary>
        private static JObject Of(Request r)
        {
            return Participant(r, (int)r.Input["second"], (int)r.Input["first"]);
        }

        /// <summary>
        /// An entry bought: one used entry is given back.
        /// </summary>
        private static object AddEntry(Request r)
        {
            JObject participant = Of(r);
            participant["entryCount"] = Math.Max(0, (int)participant["entryCount"] - 1);
            return Group(r, participant);
        }

        /// <summary>
        /// An entry used: a day after the last one, the count starts again.
        /// </summary>
        private static object SetEntry(Request r)
        {
            JObject participant = Of(r);
            int used = (DateTime.UtcNow - (DateTime)participant["lastEntry"]).TotalHours > 24 ? 0 : (int)participant["entryCount"];
            participant["entryCount"] = Math.Min(Entries, used + 1);
            participant["lastEntry"] = DateTime.UtcNow;
            return Group(r, participant);
        }

        /// <summary>
        /// Input Tripod {first: boss id, second: user id, third: damage done}.
        /// </summary>
        private static object AddScore(Request r)
        {
            JObject participant = Of(r);
            participant["score"] = (int)participant["score"] + Math.Max(0, (int)r.Input["third"]);
            return Boss(r, (int)participant["userId"]);
        }
    }
}
