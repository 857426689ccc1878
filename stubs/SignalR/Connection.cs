// Stand-in for the SignalR .NET 2.0 client (SignalR.Client._20): connection, hub proxy and a long-polling transport over DefaultHttpClient.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SignalR.Client._20.Http;
using SignalR.Client._20.Hubs;
using SignalR.Client._20.Transports;

namespace SignalR.Client._20
{
    public interface IConnection
    {
        string Url { get; }
        string QueryString { get; }
        string ConnectionId { get; set; }
        IDictionary<string, object> Items { get; }
        void OnReceived(string data);
    }

    /// <summary>
    /// Received is raised on a background thread.
    /// </summary>
    public class Connection : IConnection
    {
        private IClientTransport _transport;

        public Connection(string url, string queryString)
        {
            Url = url.EndsWith("/") ? url : url + "/";
            QueryString = queryString;
            Items = new Dictionary<string, object>();
        }

        public event Action<string> Received;

        public string Url { get; private set; }
        public string QueryString { get; private set; }
        public string ConnectionId { get; set; }
        public IDictionary<string, object> Items { get; private set; }

        public EventSignal<object> Start()
        {
            return Start(new LongPollingTransport());
        }

        public EventSignal<object> Start(IClientTransport transport)
        {
            _transport = transport;
            return transport.Start(this);
        }

        public void Stop()
        {
            if (_transport != null)
            {
                _transport.Stop(this);
                _transport = null;
            }
        }

        public EventSignal<IResponse> Send(string data)
        {
            return _transport.Send(this, data);
        }

        public virtual void OnReceived(string data)
        {
            if (Received != null)
            {
                Received(data);
            }
        }
    }

    /// <summary>
    /// Messages are {"H": hub, "M": method, "A": [arguments]}; a message for a hub goes to its proxy.
    /// </summary>
    public class HubConnection : Connection
    {
        private readonly Dictionary<string, HubProxy> _hubs = new Dictionary<string, HubProxy>();

        public HubConnection(string url, string queryString) : base(url, queryString) { }

        public IHubProxy CreateProxy(string hubName)
        {
            if (!_hubs.ContainsKey(hubName))
            {
                _hubs[hubName] = new HubProxy(this, hubName);
            }
            return _hubs[hubName];
        }

        public override void OnReceived(string data)
        {
            JObject message = JObject.Parse(data);
            HubProxy proxy;
            if (message["H"] != null && _hubs.TryGetValue((string)message["H"], out proxy))
            {
                proxy.InvokeEvent((string)message["M"], (JArray)message["A"]);
            }
            base.OnReceived(data);
        }
    }
}

namespace SignalR.Client._20.Hubs
{
    public interface IHubProxy
    {
        EventSignal<object> Invoke(string method, params object[] args);
        Subscription Subscribe(string eventName);
    }

    public class Subscription
    {
        public event Action<IList<JToken>> Data;

        internal void OnData(IList<JToken> args)
        {
            if (Data != null)
            {
                Data(args);
            }
        }
    }

    public class HubProxy : IHubProxy
    {
        private readonly Connection _connection;
        private readonly string _hubName;
        private readonly Dictionary<string, Subscription> _subscriptions = new Dictionary<string, Subscription>();

        public HubProxy(Connection connection, string hubName)
        {
            _connection = connection;
            _hubName = hubName;
        }

        /// <summary>
        /// Sends {"H", "M", "A"}; the signal finishes with the server's result "R" (null on failure).
        /// </summary>
        public EventSignal<object> Invoke(string method, params object[] args)
        {
            var signal = new EventSignal<object>();
            string data = JsonConvert.SerializeObject(new { H = _hubName, M = method, A = args });
            _connection.Send(data).Finished += (sender, e) =>
            {
                signal.OnFinish(e.Result.IsFaulted ? null : JObject.Parse(e.Result.ReadAsString())["R"]);
            };
            return signal;
        }

        public Subscription Subscribe(string eventName)
        {
            if (!_subscriptions.ContainsKey(eventName))
            {
                _subscriptions[eventName] = new Subscription();
            }
            return _subscriptions[eventName];
        }

        internal void InvokeEvent(string eventName, IList<JToken> args)
        {
            Subscription subscription;
            if (_subscriptions.TryGetValue(eventName, out subscription))
            {
                subscription.OnData(args);
            }
        }
    }

    public static class HubProxyExtensions
    {
        public static IDisposable On<T>(this IHubProxy proxy, string eventName, Action<T> onData)
        {
            Subscription subscription = proxy.Subscribe(eventName);
            Action<IList<JToken>> handler = args => onData(args[0].ToObject<T>());
            subscription.Data += handler;
            return new DisposableAction(() => subscription.Data -= handler);
        }
    }
}

namespace SignalR.Client._20.Transports
{
    public class CustomResultArgs<T> : EventArgs
    {
        public T Result { get; set; }
    }

    /// <summary>
    /// Finishes once; a handler added after that is called at once.
    /// </summary>
    public class EventSignal<T>
    {
        private readonly object _lock = new object();
        private EventHandler<CustomResultArgs<T>> _finished;
        private bool _done;
        private T _result;

        public event EventHandler<CustomResultArgs<T>> Finished
        {
            add
            {
                lock (_lock)
                {
                    if (!_done)
                    {
                        _finished += value;
                        return;
                    }
                }
                value(this, new CustomResultArgs<T> { Result = _result });
            }
            remove
            {
                lock (_lock)
                {
                    _finished -= value;
                }
            }
        }

        public void OnFinish(T result)
        {
            EventHandler<CustomResultArgs<T>> handlers;
            lock (_lock)
            {
                _done = true;
                _result = result;
                handlers = _finished;
            }
            if (handlers != null)
            {
                handlers(this, new CustomResultArgs<T> { Result = result });
            }
        }
    }

    public interface IClientTransport
    {
        EventSignal<object> Start(IConnection connection);
        EventSignal<IResponse> Send(IConnection connection, string data);
        void Stop(IConnection connection);
    }

    /// <summary>
    /// Every call is a form POST to {url}{action} with the fields connectionId, those of the connection's
    /// query string, and data for a send. "connect" answers {"ConnectionId"}; "poll" answers
    /// {"M": [messages]} once it has some (or after a while) and is asked again at once, until it fails
    /// (the server is gone or no longer knows the connection); "abort" ends.
    /// </summary>
    public class LongPollingTransport : IClientTransport
    {
        private readonly IHttpClient _httpClient;
        private IRequest _pollRequest;
        private volatile bool _stopped;

        public LongPollingTransport() : this(new DefaultHttpClient()) { }

        public LongPollingTransport(IHttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        public EventSignal<object> Start(IConnection connection)
        {
            var signal = new EventSignal<object>();
            _httpClient.PostAsync(connection.Url + "connect", request => { }, Form(connection, null)).Finished += (sender, e) =>
            {
                if (!e.Result.IsFaulted)
                {
                    connection.ConnectionId = (string)JObject.Parse(e.Result.ReadAsString())["ConnectionId"];
                    Poll(connection);
                }
                signal.OnFinish(e.Result.IsFaulted ? (object)e.Result.Exception : connection.ConnectionId);
            };
            return signal;
        }

        public EventSignal<IResponse> Send(IConnection connection, string data)
        {
            return _httpClient.PostAsync(connection.Url + "send", request => { }, Form(connection, data));
        }

        public void Stop(IConnection connection)
        {
            _stopped = true;
            if (_pollRequest != null)
            {
                _pollRequest.Abort();
            }
            _httpClient.PostAsync(connection.Url + "abort", request => { }, Form(connection, null));
        }

        private void Poll(IConnection connection)
        {
            if (_stopped)
            {
                return;
            }
            _httpClient.PostAsync(connection.Url + "poll", request => _pollRequest = request, Form(connection, null)).Finished += (sender, e) =>
            {
                if (_stopped || e.Result.IsFaulted)
                {
                    return;
                }
                foreach (JToken message in JObject.Parse(e.Result.ReadAsString())["M"])
                {
                    connection.OnReceived(message.ToString(Formatting.None));
                }
                Poll(connection);
            };
        }

        private static Dictionary<string, string> Form(IConnection connection, string data)
        {
            var form = new Dictionary<string, string> { { "connectionId", connection.ConnectionId ?? "" } };
            foreach (string pair in (connection.QueryString ?? "").Split('&').Where(p => p.Contains("=")))
            {
                form[pair.Substring(0, pair.IndexOf('='))] = Uri.UnescapeDataString(pair.Substring(pair.IndexOf('=') + 1));
            }
            if (data != null)
            {
                form["data"] = data;
            }
            return form;
        }
    }
}
