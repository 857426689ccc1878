// Stand-in for the game's server: HTTP on loopback, JSON in and out, players kept in memory.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// Serves "/api/{controller}/{action}" and "/token" from the route table (names matched
    /// case-insensitively). A route's result is answered as JSON with 200; a ServerError as its code
    /// with {"type","code","message"}.
    /// </summary>
    public sealed class Server : IDisposable
    {
        public readonly int Port;
        /// <summary>
        /// What "Versions/GetVersion" answers.
        /// </summary>
        public string Version { get; set; } = "1.0.0";
        public readonly Store Store = new Store();
        public readonly Dictionary<string, Func<Request, object>> Routes = RouteTable.Build();
        private readonly HttpListener _listener = new HttpListener();

        public Server(int port)
        {
            Port = port;
            _listener.Prefixes.Add(Url + "/");
        }

        public string Url
        {
            get { return "http://127.0.0.1:" + Port; }
        }

        public void Start()
        {
            _listener.Start();
            Task.Run(Listen);
        }

        public void Dispose()
        {
            _listener.Close();
        }

        public static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private async Task Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            HttpListenerRequest http = context.Request;
            int status = 200;
            object result;
            try
            {
                Request request = Read(http);
                if (!Routes.TryGetValue(request.Route, out Func<Request, object> route))
                {
                    throw new ServerError("Route", 404, "No route " + http.Url.AbsolutePath);
                }
                lock (Store)
                {
                    result = route(request);
                }
            }
            catch (ServerError e)
            {
                status = e.Code;
                result = new { type = e.Type, code = e.Code, message = e.Message };
            }
            catch (Exception e)
            {
                status = 500;
                result = new { type = "Server", code = 500, message = e.Message };
            }
            Console.WriteLine(http.HttpMethod + " " + http.Url.AbsolutePath + " -> " + status);
            byte[] bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(result));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private Request Read(HttpListenerRequest http)
        {
            Request request = new Request { Server = this, Method = http.HttpMethod };
            string[] parts = http.Url.AbsolutePath.Trim('/').Split('/');
            request.Route = parts.Length == 3 && parts[0] == "api" ? parts[1] + "/" + parts[2] : string.Join("/", parts);
            string body = new StreamReader(http.InputStream, Encoding.UTF8).ReadToEnd();
            if ((http.ContentType ?? "").StartsWith("application/x-www-form-urlencoded"))
            {
                request.Form = HttpUtility.ParseQueryString(body);
            }
            else
            {
                string json = http.HttpMethod == "GET" ? http.QueryString["input"] : body;
                request.Input = string.IsNullOrEmpty(json) ? null : JToken.Parse(json);
            }
            int.TryParse(http.Headers["UserId"], out request.UserId);
            string authorization = http.Headers["Authorization"] ?? "";
            if (authorization.StartsWith("Bearer "))
            {
                request.TokenUserId = Store.TokenUser(authorization.Substring(7));
            }
            return request;
        }
    }

    /// <summary>
    /// One call as a route sees it.
    /// </summary>
    public sealed class Request
    {
        public Server Server;
        /// <summary>
        /// "controller/action", or "token".
        /// </summary>
        public string Route;
        public string Method;
        /// <summary>
        /// The JSON input (GET: "?input=", POST: the body); null when none was sent.
        /// </summary>
        public JToken Input;
        /// <summary>
        /// The form fields of a form post ("token").
        /// </summary>
        public NameValueCollection Form;
        /// <summary>
        /// The "UserId" header.
        /// </summary>
        public int UserId;
        /// <summary>
        /// The player of a valid bearer token, else 0.
        /// </summary>
        public int TokenUserId;

        public Store Store
        {
            get { return Server.Store; }
        }

        /// <summary>
        /// The input when it is a user id (the GET routes of the per-player sets).
        /// </summary>
        public int InputId
        {
            get { return Input.ToObject<int>(); }
        }
    }

    /// <summary>
    /// An error answer: Type is "Exist", "NotExist", "Doublon", "SQL" or "Auth" (the client makes
    /// the matching exception), Code is the HTTP status and the client's codeError.
    /// </summary>
    public sealed class ServerError : Exception
    {
        public readonly string Type;
        public readonly int Code;

        public ServerError(string type, int code, string message) : base(message)
        {
            Type = type;
            Code = code;
        }

        public static ServerError NotExist(string message)
        {
            return new ServerError("NotExist", 404, message);
        }

        public static ServerError Exist(string message)
        {
            return new ServerError("Exist", 409, message);
        }

        public static ServerError Auth(string message)
        {
            return new ServerError("Auth", 400, message);
        }
    }

    /// <summary>
    /// A sign-in: email and password of a player.
    /// </summary>
    public sealed class Account
    {
        public string Email;
        public string Password;
        public int UserId;
    }

    /// <summary>
    /// Everything the server keeps, in memory: accounts, profiles (as the client sent them), tokens,
    /// devices, and the per-player data sets (lists of JSON objects by set name).
    /// </summary>
    public sealed class Store
    {
        public const int TokenLifetime = 86400;

        public readonly List<Account> Accounts = new List<Account>();
        public readonly Dictionary<int, JObject> Profiles = new Dictionary<int, JObject>();
        public readonly Dictionary<int, JObject> Devices = new Dictionary<int, JObject>();
        private readonly Dictionary<string, Tuple<int, DateTime>> _tokens = new Dictionary<string, Tuple<int, DateTime>>();
        private readonly Dictionary<string, List<JObject>> _sets = new Dictionary<string, List<JObject>>();
        private int _lastId;

        public int NewId()
        {
            return ++_lastId;
        }

        public JObject Profile(int userId)
        {
            if (!Profiles.TryGetValue(userId, out JObject profil))
            {
                throw ServerError.NotExist("No profile with id " + userId);
            }
            return profil;
        }

        /// <summary>
        /// The profile named so, or the one whose account has this email; null when none.
        /// </summary>
        public JObject FindProfile(string name)
        {
            Account account = Accounts.FirstOrDefault(a => Same(a.Email, name));
            return account != null ? Profiles[account.UserId] : Profiles.Values.FirstOrDefault(p => Same((string)p["name"], name));
        }

        public JObject NewProfile(string name, string tokenid)
        {
            int id = NewId();
            JObject profil = new JObject { ["id"] = id, ["name"] = name, ["tokenid"] = tokenid, ["gameId"] = id.ToString("D6") };
            Profiles[id] = profil;
            return profil;
        }

        public string NewToken(int userId)
        {
            string token = Guid.NewGuid().ToString("N");
            _tokens[token] = Tuple.Create(userId, DateTime.UtcNow.AddSeconds(TokenLifetime));
            return token;
        }

        public int TokenUser(string token)
        {
            lock (this)
            {
                return _tokens.TryGetValue(token, out Tuple<int, DateTime> t) && t.Item2 > DateTime.UtcNow ? t.Item1 : 0;
            }
        }

        /// <summary>
        /// A player's data set by name (e.g. "passivebonus", "emails"); empty at first.
        /// </summary>
        public List<JObject> Set(int userId, string name)
        {
            string key = userId + "/" + name;
            if (!_sets.TryGetValue(key, out List<JObject> set))
            {
                _sets[key] = set = new List<JObject>();
            }
            return set;
        }

        /// <summary>
        /// Stores an item in a player's set: it replaces the item with the same value of the key
        /// field (keeping that one's id), else it is added with a new id. Answers the stored item.
        /// </summary>
        public JObject Save(int userId, string name, JObject item, string key = "id")
        {
            List<JObject> set = Set(userId, name);
            int index = set.FindIndex(o => JToken.DeepEquals(o[key], item[key]));
            item["id"] = index >= 0 ? set[index]["id"] : NewId();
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

        private static bool Same(string a, string b)
        {
            return a != null && string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }
    }
}
