using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Another player's game: the host in a process of its own, played through its console.
/// </summary>
public sealed class SecondHost : IDisposable
{
    private readonly Process _process;
    private readonly BlockingCollection<string> _lines = new BlockingCollection<string>();

    public SecondHost(string serverUrl)
    {
        var start = new ProcessStartInfo(Environment.ProcessPath ?? "dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
        };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
        start.ArgumentList.Add("--server");
        start.ArgumentList.Add(serverUrl);
        start.Environment["GAME_DATA_PATH"] = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString());
        _process = Process.Start(start);
        _process.OutputDataReceived += (sender, e) => { if (e.Data != null) _lines.Add(e.Data); };
        _process.BeginOutputReadLine();
    }

    public void Do(string command)
    {
        _process.StandardInput.WriteLine(command);
    }

    /// <summary>
    /// What the host shows at the path, or null when nothing is there.
    /// </summary>
    public string Shown(string path)
    {
        Do("show " + path);
        string line;
        while (_lines.TryTake(out line, 30000))
        {
            if (line == "[screen] nothing at " + path)
            {
                return null;
            }
            if (line.StartsWith("[screen] " + path + ": "))
            {
                return line.Substring(("[screen] " + path + ": ").Length);
            }
        }
        throw new TimeoutException("the second host is silent");
    }

    /// <summary>
    /// Waits until the path shows what is asked (anything, when no text is given), then presses it.
    /// </summary>
    public string Until(string path, Func<string, bool> shown = null, int seconds = 30)
    {
        var end = DateTime.UtcNow.AddSeconds(seconds);
        string text;
        while ((text = Shown(path)) == null || (shown != null && !shown(text)))
        {
            Assert.True(DateTime.UtcNow < end, "the second host never showed " + path);
            Thread.Sleep(100);
        }
        return text;
    }

    public void Press(string path)
    {
        Until(path);
        Do("press " + path);
    }

    /// <summary>
    /// A new account, in the main menu.
    /// </summary>
    public void SignUp(string email)
    {
        Press("Canvas/NewOrRestore/New");
        foreach (string field in new[] { "UserName " + email, "Password secret1", "RePassword secret1" })
        {
            Do("type Canvas/NewUser/Form/" + field);
        }
        Press("Canvas/NewUser/Form/OK");
    }

    /// <summary>
    /// A new account, then a search that a watched ad pays for.
    /// </summary>
    public void Search(string email)
    {
        SignUp(email);
        Press("Canvas/ArenaButton");
        Press("Canvas/Arena/Initial/Arena");
        Press("Canvas/Arena/Arena/Start");
        Press("Canvas/EnergyEmpty(Clone)/Pub");
        Until("Canvas/Player1/SpiritName", text => text != string.Empty);
    }

    public void Dispose()
    {
        Do("quit");
        if (!_process.WaitForExit(10000))
        {
            _process.Kill();
        }
        _process.Dispose();
    }
}

/// <summary>
/// Another player as the server's Photon relay sees it, sending what a broken game could.
/// </summary>
public sealed class RelayPeer
{
    private static readonly HttpClient _http = new HttpClient { DefaultRequestVersion = System.Net.HttpVersion.Version10 };
    private readonly string _url;
    private readonly int _actor;

    public RelayPeer(string serverUrl)
    {
        _url = serverUrl + "/api/photon/";
        _actor = (int)Post("connect", new JObject { ["version"] = "1.0", ["userId"] = "peer" })["actor"];
        Post("joinRandom", new JObject { ["properties"] = new JObject() });
    }

    private JObject Post(string operation, JObject input)
    {
        if (operation != "connect")
        {
            input["actor"] = _actor;
        }
        HttpResponseMessage response = _http.PostAsync(_url + operation, new StringContent(input.ToString(), Encoding.UTF8, "application/json")).Result;
        Assert.True(response.IsSuccessStatusCode, operation + ": " + response.Content.ReadAsStringAsync().Result);
        return JObject.Parse(response.Content.ReadAsStringAsync().Result);
    }

    /// <summary>
    /// Sends a profile: the game's own player playing that spirit under that name.
    /// </summary>
    public void SendProfil(int spiritId, string name)
    {
        FighterInfo profil = IABaseProfil.GenerateBaseProfil(PhotonGameNetwork.instance.FighterInfo, new object[] { spiritId, name });
        byte[] data = ObjectSerializer.ObjectToByteArray(new FighterStruct(profil));
        Post("rpc", new JObject { ["view"] = 1, ["method"] = "ReceiveOpponentProfil", ["args"] = new JArray(Convert.ToBase64String(data)) });
    }

    /// <summary>
    /// The RPCs the game sent since the last call, by method name.
    /// </summary>
    public string[] Received()
    {
        return Post("poll", new JObject())["events"].Where(e => (string)e["type"] == "rpc").Select(e => (string)e["method"]).ToArray();
    }

    public void Leave()
    {
        _left = true;
        Post("leave", new JObject());
    }

    private volatile bool _left;
    private int _sent;

    /// <summary>
    /// The RPCs the game sent while the peer plays (Play), as {method, args}.
    /// </summary>
    public readonly ConcurrentQueue<JObject> heard = new ConcurrentQueue<JObject>();

    /// <summary>
    /// Calls a method of the game's view.
    /// </summary>
    public void Send(string method, params object[] args)
    {
        Post("rpc", new JObject { ["view"] = 1, ["method"] = method, ["args"] = new JArray(args.Select(a => JToken.FromObject(a))) });
    }

    /// <summary>
    /// Plays the other side on a thread of its own until it leaves: it is ready when the game is,
    /// acks each of the game's messages and sends it back as its own, `times` times under one id (a
    /// resend): the symbol that the game's beats, the same fights (each side's attack hits the
    /// other); `answers` may reply to any call.
    /// </summary>
    public void Play(int times = 1, Func<JObject, object[]> answers = null)
    {
        var ids = new System.Collections.Generic.Dictionary<string, int>();
        new Thread(() =>
        {
            try
            {
                while (!_left)
                {
                    foreach (JObject e in Post("poll", new JObject())["events"].Where(e => (string)e["type"] == "rpc"))
                    {
                        heard.Enqueue(e);
                        string method = (string)e["method"];
                        JArray args = (JArray)e["args"];
                        if (method == "ReceiveReadyChanged" || method == "ReceiveReadyToFight")
                        {
                            Send(method, true);
                        }
                        else if (method == "ReceiveSymbol" || method == "ReceiveSymbolFightAndStats" || method == "ReceiveDrawGameplayGesture")
                        {
                            Send("ReceiveAck", (int)args[1]);
                            string key = method + args[1];
                            if (!ids.ContainsKey(key))
                            {
                                ids[key] = _sent++;
                            }
                            byte[] data = args[0].ToObject<byte[]>();
                            if (method == "ReceiveSymbol")
                            {
                                // The symbol that the game's beats: the game wins each exchange.
                                data[0] = (byte)((data[0] + 1) % 3 + 1);
                            }
                            for (int i = 0; i < times; i++)
                            {
                                Send(method, data, ids[key]);
                            }
                        }
                        object[] answer = answers != null ? answers(e) : null;
                        if (answer != null)
                        {
                            Send((string)answer[0], answer.Skip(1).ToArray());
                        }
                    }
                }
            }
            catch (Exception)
            {
                // The server is gone with the test.
            }
        }) { IsBackground = true }.Start();
    }

    /// <summary>
    /// The relay forgets a player, as when its connection is lost.
    /// </summary>
    public void Drop(int actor)
    {
        _http.PostAsync(_url + "disconnect", new StringContent(new JObject { ["actor"] = actor }.ToString(), Encoding.UTF8, "application/json")).Wait();
    }
}
