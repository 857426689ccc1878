// Stand-in for the game's server: the routes of the player's data sets (spirits, equipment, JinRais, skins, daily rewards, forge, news, quests).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// GET routes take the user id and answer the player's set as stored (empty at first); the
    /// writes store what the client sends, keyed by the player's userId in it, and answer it. An
    /// item keeps the id it was sent with; one sent with id -1 gets the next free id of its set.
    /// </summary>
    public static class DataRoutes
    {
        public static void Register(Dictionary<string, Func<Request, object>> routes)
        {
            routes["UserSpirits/GetUserSpirits"] = r => r.Store.Set(r.InputId, "userspirits");
            routes["UserSpirits/AddOrUpdate"] = r => Keep(r, "userspirits", (JObject)r.Input);
            foreach (string equipment in new[] { "UserWeapons", "UserShields" })
            {
                string set = equipment.ToLowerInvariant();
                routes[equipment + "/GetUserEquipments"] = r => r.Store.Set(r.InputId, set);
                routes[equipment + "/AddOrUpdate"] = r => Keep(r, set, (JObject)r.Input);
                routes[equipment + "/AddOrUpdateSeveral"] = r => r.Input.Select(e => Keep(r, set, (JObject)e)).ToArray();
            }
            routes["UserJinrais/GetUserJinrais"] = r => r.Store.Set(r.InputId, "userjinrais");
            routes["UserJinrais/AddOrUpdate"] = r => Keep(r, "userjinrais", (JObject)r.Input);
            routes["UserSpiritSkins/GetUserSpiritSkins"] = r => r.Store.Set(r.InputId, "userspiritskins");
            routes["UserSpiritSkins/AddOrUpdate"] = r => Keep(r, "userspiritskins", (JObject)r.Input);
            routes["Quests/GetQuests"] = r => r.Store.Set(r.InputId, "quests");
            routes["Smith/GetSmith"] = r => r.Store.Set(r.InputId, "smith").FirstOrDefault();
            routes["Smith/UpdateSmith"] = UpdateSmith;
            routes["DailyRewards/GetDailyStep"] = r => r.Store.Set(r.InputId, "dailystep").FirstOrDefault() ?? new JObject { ["step"] = 0, ["taken"] = false };
            // The game's own tables (user id 0): what the server has been given, none at first.
            routes["DailyRewards/GetDailyRewards"] = r => r.Store.Set(0, "dailyrewards");
            routes["WhatsNews/GetWhatsNews"] = r => r.Store.Set(0, "whatsnews");
        }

        /// <summary>
        /// Replaces the item of the same id in the player's set, or adds it.
        /// </summary>
        private static JObject Keep(Request r, string name, JObject item)
        {
            List<JObject> set = r.Store.Set((int)item["userId"], name);
            int id = (int?)item["id"] ?? -1;
            if (id < 0)
            {
                id = set.Count == 0 ? 1 : set.Max(o => (int)o["id"]) + 1;
                item["id"] = id;
            }
            int index = set.FindIndex(o => (int)o["id"] == id);
            if (index >= 0)
            {
                set[index] = item;
            }
            else
            {
                set.Add(item);
            }
            return item;
        }

        /// <summary>
        /// Input SmithS; the player's forge is replaced by it.
        /// </summary>
        private static object UpdateSmith(Request r)
        {
            List<JObject> set = r.Store.Set((int)r.Input["userId"], "smith");
            set.Clear();
            set.Add((JObject)r.Input);
            return r.Input;
        }
    }
}
