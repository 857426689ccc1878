using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using GameServer;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the game as a player starts it: the server stand-in in-process, then the first
/// scene; input goes through the host's console commands.
/// </summary>
public sealed class GameRun : IDisposable
{
    public readonly Server server;
    public GameLauncher launcher;

    public GameRun(string serverVersion = "1.0.0")
    {
        server = new Server(Server.FreePort()) { Version = serverVersion };
        server.Start();
    }

    /// <summary>
    /// A fresh start of the game, on a new device unless told otherwise.
    /// </summary>
    public GameRun Start(string serverUrl = null, bool newDevice = true)
    {
        Fresh(newDevice);
        launcher = FirstScene.Build(serverUrl ?? server.Url);
        return this;
    }

    /// <summary>
    /// An empty engine, before a scene is built.
    /// </summary>
    public void Fresh(bool newDevice = true)
    {
        EngineLoop.Reset();
        // A static event outlives the run's objects: a fight screen gone with them would still hear
        // the animator states.
        typeof(IOEventBehaviour).GetField("OnIOEvent", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
        // So does a friend duel's mark, which the next fight's results would read.
        typeof(PhotonConnectionManager).GetField("_friendDuel", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, false);
        if (newDevice)
        {
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString());
        }
    }

    /// <summary>
    /// Frames run faster than real time, but what another connection sends (the hub, the other
    /// player's game) comes in real time: on a slow machine, up to 20 s of paced frames more.
    /// </summary>
    public void Until(Func<bool> condition, string what)
    {
        var clock = Stopwatch.StartNew();
        bool reached = EngineLoop.RunUntil(condition);
        while (!reached && clock.Elapsed.TotalSeconds < 20)
        {
            Thread.Sleep(5);
            reached = EngineLoop.RunUntil(condition, 1);
        }
        Assert.True(reached, "never reached: " + what);
    }

    public void Do(params string[] commands)
    {
        foreach (var command in commands)
        {
            Program.Command(command);
        }
    }

    public string Shown(string path)
    {
        return GameObject.Find(path).GetComponent<UnityEngine.UI.Text>().text;
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        server.Dispose();
    }
}
