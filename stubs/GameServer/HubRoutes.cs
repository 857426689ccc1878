// Stand-in for the game's server: the SignalR hub that relays messages between connected players (long polling).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// Form posts to /signalr/{connect, send, poll, abort}, fields connectionId, userId and data.
    /// A player's signalId is its connection id. "send" data {"H": hub, "M": "SendToClient",
    /// "A": [signalId, message]} queues {"H", "M": "receive", "A": [message]} for that connection;
    /// connecting and leaving (an abort, or no poll for StaleMs) queue "CONNECTED|userId" /
    /// "DISCONNECTED|userId" for everyone else.
    /// </summary>
    public static class HubRoutes
    {
        public const int PollWaitMs = 5000;
        public const int StaleMs = 15000;

        private sealed class Client
        {
            public int UserId;
            public readonly List<JObject> Queue = new List<JObject>();
            public bool Polling;
            public DateTime LastSeen = DateTime.UtcNow;
        }

        private static readonly ConditionalWeakTable<Server, Dictionary<string, Client>> _hubs = new ConditionalWeakTable<Server, Dictionary<string, Client>>();

        /// <summary>
        /// A waiting poll holds a pool thread, so the pool is given room for them.
        /// </summary>
        public static void Register(IDictionary<string, Func<Request, object>> routes)
        {
            int workers, ports;
            ThreadPool.GetMinThreads(out workers, out ports);
            ThreadPool.SetMinThreads(Math.Max(workers, 32), ports);
            routes["signalr/connect"] = Connect;
            routes["signalr/send"] = Send;
            routes["signalr/poll"] = Poll;
            routes["signalr/abort"] = Abort;
        }

        /// <summary>
        /// The signalId of the player while connected, else null (for the friends' isConnected/signalId).
        /// </summary>
        public static string SignalIdOf(Server server, int userId)
        {
            lock (server.Store)
            {
                return Clients(server).Where(c => c.Value.UserId == userId).Select(c => c.Key).FirstOrDefault();
            }
        }

        private static Dictionary<string, Client> Clients(Server server)
        {
            return _hubs.GetValue(server, s => new Dictionary<string, Client>());
        }

        private static object Connect(Request r)
        {
            int userId = int.Parse(r.Form["userId"]);
            string old = SignalIdOf(r.Server, userId);
            lock (r.Store)
            {
                Dictionary<string, Client> clients = Clients(r.Server);
                if (old != null)
                {
                    clients.Remove(old);
                }
                string id = Guid.NewGuid().ToString("N");
                Broadcast(r, "CONNECTED|" + userId);
                clients[id] = new Client { UserId = userId };
                return new { ConnectionId = id };
            }
        }

        private static object Send(Request r)
        {
            JObject call = JObject.Parse(r.Form["data"]);
            lock (r.Store)
            {
                Client target;
                if ((string)call["M"] == "SendToClient" && Clients(r.Server).TryGetValue((string)call["A"][0] ?? "", out target))
                {
                    target.Queue.Add(new JObject { ["H"] = call["H"], ["M"] = "receive", ["A"] = new JArray(call["A"][1]) });
                    Monitor.PulseAll(r.Store);
                }
                return new { R = (object)null };
            }
        }

        /// <summary>
        /// Waits (releasing the store) until the connection has messages or PollWaitMs passed; an unknown
        /// or ended connection is answered NotExist. The connections that stopped polling leave first.
        /// </summary>
        private static object Poll(Request r)
        {
            DateTime end = DateTime.UtcNow.AddMilliseconds(PollWaitMs);
            lock (r.Store)
            {
                foreach (var stale in Clients(r.Server).Where(c => !c.Value.Polling && (DateTime.UtcNow - c.Value.LastSeen).TotalMilliseconds > StaleMs).ToList())
                {
                    Clients(r.Server).Remove(stale.Key);
                    Broadcast(r, "DISCONNECTED|" + stale.Value.UserId);
                }
                Client client;
                while (Clients(r.Server).TryGetValue(r.Form["connectionId"], out client) && client.Queue.Count == 0 && DateTime.UtcNow < end)
                {
                    client.Polling = true;
                    Monitor.Wait(r.Store, Math.Max(0, (int)(end - DateTime.UtcNow).TotalMilliseconds));
                }
                if (client == null)
                {
                    throw ServerError.NotExist("No connection " + r.Form["connectionId"]);
                }
                client.Polling = false;
                client.LastSeen = DateTime.UtcNow;
                JObject[] messages = client.Queue.ToArray();
                client.Queue.Clear();
                return new { M = messages };
            }
        }

        private static object Abort(Request r)
        {
            lock (r.Store)
            {
                Client client;
                if (Clients(r.Server).TryGetValue(r.Form["connectionId"], out client))
                {
                    Clients(r.Server).Remove(r.Form["connectionId"]);
                    Broadcast(r, "DISCONNECTED|" + client.UserId);
                }
                return new { R = (object)null };
            }
        }

        private static void Broadcast(Request r, string message)
        {
            foreach (Client client in Clients(r.Server).Values)
            {
                client.Queue.Add(new JObject { ["H"] = "GameHub", ["M"] = "receive", ["A"] = new JArray(message) });
            }
            Monitor.PulseAll(r.Store);
        }
    }
}
