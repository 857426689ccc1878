// Stand-in for the game's server: the relay of the Photon stand-in (rooms, players, RPCs between game processes; long polling).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// JSON posts to /api/photon/{connect, joinRandom, create, joinOrCreate, join, leave, rpc, poll,
    /// disconnect}, each with the caller's "actor" (given by connect). A room answer is {name, created,
    /// players: [{id, userId}]}. The other players of a room get {type: "join" | "leave", room,
    /// player} and {type: "rpc", room, view, method, args} by "poll", in order. Rooms are kept apart by
    /// the game version given to connect; an actor that stops polling for StaleMs leaves.
    /// </summary>
    public static class PhotonRoutes
    {
        public const int PollWaitMs = 5000;
        public const int StaleMs = 15000;

        private sealed class Actor
        {
            public int Id;
            public string UserId;
            public string Version;
            public string Room;
            public bool Polling;
            public DateTime LastSeen = DateTime.UtcNow;
            public readonly List<JObject> Queue = new List<JObject>();
        }

        private sealed class RoomState
        {
            public string Name;
            public string Version;
            public int MaxPlayers;
            public JObject Properties;
            public readonly List<Actor> Players = new List<Actor>();
        }

        private sealed class Relay
        {
            public int LastActor;
            public readonly Dictionary<int, Actor> Actors = new Dictionary<int, Actor>();
            public readonly Dictionary<string, RoomState> Rooms = new Dictionary<string, RoomState>();
        }

        private static readonly ConditionalWeakTable<Server, Relay> _relays = new ConditionalWeakTable<Server, Relay>();

        public static void Register(IDictionary<string, Func<Request, object>> routes)
        {
            routes["photon/connect"] = Connect;
            routes["photon/joinRandom"] = r => JoinRandom(r, Caller(r));
            routes["photon/create"] = r => Create(r, Caller(r));
            routes["photon/joinOrCreate"] = r => JoinOrCreate(r, Caller(r));
            routes["photon/join"] = r => Join(r, Caller(r), (string)r.Input["name"]);
            routes["photon/leave"] = r => Leave(r, Caller(r));
            routes["photon/rpc"] = Rpc;
            routes["photon/poll"] = Poll;
            routes["photon/disconnect"] = Disconnect;
        }

        private static Relay Of(Request r)
        {
            return _relays.GetValue(r.Server, s => new Relay());
        }

        private static object Connect(Request r)
        {
            Relay relay = Of(r);
            // Actor ids come from one counter for the whole relay and are handed out at connect,
            // before any room is joined, whereas Photon numbers the actors of each room from 1 as
            // they join it.
            Actor actor = new Actor { Id = ++relay.LastActor, UserId = (string)r.Input["userId"], Version = (string)r.Input["version"] };
            relay.Actors[actor.Id] = actor;
            return new { actor = actor.Id };
        }

        /// <summary>
        /// The calling actor; the actors that stopped polling leave first.
        /// </summary>
        private static Actor Caller(Request r)
        {
            Relay relay = Of(r);
            foreach (Actor stale in relay.Actors.Values.Where(a => !a.Polling && (DateTime.UtcNow - a.LastSeen).TotalMilliseconds > StaleMs).ToList())
            {
                Leave(r, stale);
                relay.Actors.Remove(stale.Id);
            }
            Actor actor;
            if (!relay.Actors.TryGetValue((int)r.Input["actor"], out actor))
            {
                throw ServerError.NotExist("No actor " + r.Input["actor"]);
            }
            actor.LastSeen = DateTime.UtcNow;
            return actor;
        }

        private static object JoinRandom(Request r, Actor actor)
        {
            JObject expected = (JObject)r.Input["properties"];
            RoomState room = Of(r).Rooms.Values.FirstOrDefault(o => o.Version == actor.Version && !Full(o)
                && expected.Properties().All(p => JToken.DeepEquals(o.Properties[p.Name], p.Value)));
            if (room == null)
            {
                throw ServerError.NotExist("No match found");
            }
            return Enter(r, actor, room, false);
        }

        private static object Create(Request r, Actor actor)
        {
            string name = (string)r.Input["name"] ?? Guid.NewGuid().ToString("N");
            if (Of(r).Rooms.ContainsKey(name))
            {
                throw ServerError.Exist("A game with the name " + name + " exists");
            }
            RoomState room = new RoomState { Name = name, Version = actor.Version, MaxPlayers = (int)r.Input["maxPlayers"], Properties = (JObject)r.Input["properties"] };
            Of(r).Rooms[name] = room;
            return Enter(r, actor, room, true);
        }

        private static object JoinOrCreate(Request r, Actor actor)
        {
            return Of(r).Rooms.ContainsKey((string)r.Input["name"]) ? Join(r, actor, (string)r.Input["name"]) : Create(r, actor);
        }

        private static object Join(Request r, Actor actor, string name)
        {
            RoomState room;
            // A full room is refused here with the same "Game does not exist" error as a missing
            // one, whereas Photon answers a join to a full room with its own game-full error.
            if (!Of(r).Rooms.TryGetValue(name ?? "", out room) || Full(room))
            {
                throw ServerError.NotExist("Game does not exist");
            }
            return Enter(r, actor, room, false);
        }

        private static bool Full(RoomState room)
        {
            return room.MaxPlayers > 0 && room.Players.Count >= room.MaxPlayers;
        }

        private static object Enter(Request r, Actor actor, RoomState room, bool created)
        {
            Leave(r, actor);
            Tell(r, room, actor, new JObject { ["type"] = "join", ["player"] = Player(actor) });
            room.Players.Add(actor);
            actor.Room = room.Name;
            return new { name = room.Name, created, players = room.Players.Select(Player) };
        }

        private static object Leave(Request r, Actor actor)
        {
            RoomState room;
            if (actor.Room != null && Of(r).Rooms.TryGetValue(actor.Room, out room))
            {
                room.Players.Remove(actor);
                Tell(r, room, actor, new JObject { ["type"] = "leave", ["player"] = Player(actor) });
                if (room.Players.Count == 0)
                {
                    Of(r).Rooms.Remove(room.Name);
                }
            }
            actor.Room = null;
            return new { };
        }

        private static object Rpc(Request r)
        {
            Actor actor = Caller(r);
            RoomState room;
            if (actor.Room != null && Of(r).Rooms.TryGetValue(actor.Room, out room))
            {
                Tell(r, room, actor, new JObject { ["type"] = "rpc", ["view"] = r.Input["view"], ["method"] = r.Input["method"], ["args"] = r.Input["args"] });
            }
            return new { };
        }

        private static object Disconnect(Request r)
        {
            Actor actor = Caller(r);
            Leave(r, actor);
            Of(r).Actors.Remove(actor.Id);
            Monitor.PulseAll(r.Store);
            return new { };
        }

        /// <summary>
        /// Waits (releasing the store) until the actor has events or PollWaitMs passed.
        /// </summary>
        private static object Poll(Request r)
        {
            Actor actor = Caller(r);
            DateTime end = DateTime.UtcNow.AddMilliseconds(PollWaitMs);
            actor.Polling = true;
            while (Of(r).Actors.ContainsKey(actor.Id) && actor.Queue.Count == 0 && DateTime.UtcNow < end)
            {
                Monitor.Wait(r.Store, Math.Max(0, (int)(end - DateTime.UtcNow).TotalMilliseconds));
            }
            actor.Polling = false;
            actor.LastSeen = DateTime.UtcNow;
            if (!Of(r).Actors.ContainsKey(actor.Id))
            {
                throw ServerError.NotExist("No actor " + actor.Id);
            }
            JObject[] events = actor.Queue.ToArray();
            actor.Queue.Clear();
            return new { events };
        }

        private static void Tell(Request r, RoomState room, Actor from, JObject message)
        {
            message["room"] = room.Name;
            foreach (Actor other in room.Players.Where(p => p != from))
            {
                other.Queue.Add((JObject)message.DeepClone());
            }
            Monitor.PulseAll(r.Store);
        }

        private static JObject Player(Actor actor)
        {
            return new JObject { ["id"] = actor.Id, ["userId"] = actor.UserId };
        }
    }
}
