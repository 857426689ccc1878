using System;
using System.Linq;
using System.Threading;
using IALogic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Job 6: the search for an opponent, the bot after the time-out, the cards, both ready, the fight.
/// </summary>
public class MatchmakingTests
{
    /// <summary>
    /// A new player (setup gets its user id in the main menu) spends the ad's energy and reaches
    /// the search.
    /// </summary>
    internal static int Search(GameRun run, string email, Action<int> setup = null)
    {
        int userId = ArenaTests.NewPlayer(run, email);
        if (setup != null)
        {
            setup(userId);
        }
        ArenaTests.OpenLobby(run);
        run.Do("press Canvas/Arena/Arena/Start", "press Canvas/EnergyEmpty(Clone)/Pub");
        run.Until(() => SceneManager.GetActiveScene().name == "Phase0", "the search");
        return userId;
    }

    /// <summary>
    /// Frames at about the host's pace, so that another player's game keeps up.
    /// </summary>
    internal static void Paced(Func<bool> condition, string what, int seconds = 30, int sleep = 5)
    {
        var end = DateTime.UtcNow.AddSeconds(seconds);
        while (!condition())
        {
            Assert.True(DateTime.UtcNow < end, "never reached: " + what);
            EngineLoop.Step();
            Thread.Sleep(sleep);
        }
    }

    /// <summary>
    /// Waits, at the host's pace, until the peer hears that call from the game.
    /// </summary>
    internal static void Hears(RelayPeer peer, string method)
    {
        var heard = System.Threading.Tasks.Task.Run(() => { while (!peer.Received().Contains(method)) { } });
        Paced(() => heard.IsCompleted, "the game's " + method);
    }

    [Fact]
    public void NoOneFoundMeetsTheBotAndBothReadyGoToTheFight()
    {
        using (var run = new GameRun().Start())
        {
            Search(run, "eve@example.com");
            float searched = Time.time;
            run.Until(() => run.Shown("Canvas/Player1/SpiritName") == "Bearu", "the player's card");
            Assert.Equal("eve@example.com", run.Shown("Canvas/Player1/Name"));

            Animator card = Player2Mgr.instance.playerInfo.GetComponent<Animator>();
            run.Until(() => card.triggersSet.Contains("Show"), "the opponent's card");
            Assert.True(Time.time - searched >= Phase0Manager.instance.onlineAITimeOut);
            Assert.Equal("Apprentice", run.Shown("Canvas/Player2/Name"));
            Assert.Equal("Birdy", run.Shown("Canvas/Player2/SpiritName"));
            Assert.Equal("1", run.Shown("Canvas/Player2/Level"));
            Assert.Null(PhotonNetwork.room);

            run.Until(() => GameObject.Find("Canvas/Versus") != null, "both ready");
            run.Until(() => SceneManager.GetActiveScene().name == "SystemFight", "the fight");
            Assert.True(BaseBot.baseInstance != null && BaseBot.baseInstance.Started);
            // The fighters' data, loaded once the fight's scene is awake.
            Assert.Equal("skeleton", FightSystem.instance.skeletonP2.name);
            Assert.NotNull(FightSystem.instance.skeletonP1);
            Assert.Equal(2, Player2Mgr.instance.player2.userSpirit.spiritId);
        }
    }

    [Fact]
    public void BackFromTheSearchGivesTheEnergyBack()
    {
        using (var run = new GameRun().Start())
        {
            int userId = Search(run, "fay@example.com");
            run.Until(() => PhotonNetwork.room != null, "a room waiting for an opponent");
            run.Do("press Canvas/Back");
            run.Until(() => GameObject.Find("Canvas/Arena/Arena/Start") != null, "the arena again");
            run.Until(() => (int)run.server.Store.Profile(userId)["energy"] == 1, "the energy given back");
            Assert.False(PhotonNetwork.connected);
            Assert.Null(Player2Mgr.instance);
        }
    }

    [Fact]
    public void TwoPlayersMeetAndSeeEachOthersCard()
    {
        using (var run = new GameRun())
        using (var other = new SecondHost(run.server.Url))
        {
            other.Search("gus@example.com");
            run.Start();
            Search(run, "hal@example.com");
            Animator card = Player2Mgr.instance.playerInfo.GetComponent<Animator>();
            Paced(() => card.triggersSet.Contains("Show"), "the opponent's card");
            Assert.Equal("gus@example.com", run.Shown("Canvas/Player2/Name"));
            Assert.Equal("Bearu", run.Shown("Canvas/Player2/SpiritName"));
            Assert.False(Phase0Manager.instance.IsIA);
            other.Until("Canvas/Player2/Name", name => name == "hal@example.com", 10);

            // Both ready: the fight, each against the other.
            Paced(() => SceneManager.GetActiveScene().name == "SystemFight", "the fight");
            Assert.False(BaseBot.baseInstance.Started);
            Assert.Equal("gus@example.com", Player2Mgr.instance.player2.user.userName);
        }
    }

    [Fact]
    public void OpponentLeavingStartsANewSearch()
    {
        using (var run = new GameRun().Start())
        {
            Search(run, "ida@example.com");
            Paced(() => PhotonNetwork.room != null, "a room waiting for an opponent");
            string room = PhotonNetwork.room.name;
            var peer = new RelayPeer(run.server.Url);
            Paced(() => PhotonNetwork.room.playerCount == 2, "the opponent in the room");
            Assert.Contains("ReceiveOpponentProfil", peer.Received());
            peer.SendProfil(2, "Jo");
            Animator card = Player2Mgr.instance.playerInfo.GetComponent<Animator>();
            Paced(() => card.triggersSet.Contains("Show"), "the opponent's card");
            Assert.Equal("Jo", run.Shown("Canvas/Player2/Name"));
            Assert.False(Phase0Manager.instance.backButton.interactable);

            // It leaves ready, while the player's ready lock runs.
            peer.Send("ReceiveReadyChanged", true);
            peer.Leave();
            Paced(() => card.triggersSet.Contains("Hide"), "the card hidden");
            Assert.True(Phase0Manager.instance.backButton.interactable);
            Paced(() => PhotonNetwork.room != null && PhotonNetwork.room.name != room, "a new search");

            // The next opponent: the player is forced ready, the fight waits for the opponent's.
            room = PhotonNetwork.room.name;
            var next = new RelayPeer(run.server.Url);
            Paced(() => PhotonNetwork.room.playerCount == 2, "the next opponent in the room");
            next.SendProfil(1, "Kai");
            Hears(next, "ReceiveReadyChanged");
            Assert.Equal("Kai", run.Shown("Canvas/Player2/Name"));
            Assert.Null(GameObject.Find("Canvas/Versus"));
            next.Send("ReceiveReadyChanged", true);
            Paced(() => GameObject.Find("Canvas/Versus") != null, "both ready");

            // It leaves before the fight: no fight, a new search.
            float fight = Time.time + Phase0Manager.instance.waitTimeFight + 1;
            next.Leave();
            Paced(() => PhotonNetwork.room != null && PhotonNetwork.room.name != room, "a new search");
            Assert.Null(GameObject.Find("Canvas/Versus"));
            Paced(() => Time.time > fight, "the fight's time");
            Assert.Equal("Phase0", SceneManager.GetActiveScene().name);
        }
    }

    [Fact]
    public void ProfileWithoutSpiritIsAskedAgainThenGivesUp()
    {
        using (var run = new GameRun().Start())
        {
            Search(run, "kim@example.com");
            Paced(() => PhotonNetwork.room != null, "a room waiting for an opponent");
            var peer = new RelayPeer(run.server.Url);
            Paced(() => PhotonNetwork.room.playerCount == 2, "the opponent in the room");
            Assert.Contains("ReceiveOpponentProfil", peer.Received());
            Animator card = Player2Mgr.instance.playerInfo.GetComponent<Animator>();
            peer.SendProfil(0, "Lu");
            var asked = System.Threading.Tasks.Task.Run(peer.Received);
            Paced(() => asked.IsCompleted, "the game's answer");
            Assert.Contains("ReceiveAskForSendProfil", asked.Result);
            peer.SendProfil(0, "Lu");
            Paced(() => GameObject.Find("Canvas/Information(Clone)/Ok") != null, "the error");
            Assert.Equal("The opponent's profile could not be received", run.Shown("Canvas/Information(Clone)/Message"));

            // The connection lost there comes back only once the arena has left the room: the
            // game connects again and rejoins nothing.
            var connect = run.server.Routes["photon/connect"];
            run.server.Routes["photon/connect"] = r => throw new GameServer.ServerError("Server", 500, "down");
            peer.Drop(PhotonNetwork.player.ID);
            Paced(() => !PhotonNetwork.connected, "the connection lost");
            run.Do("press Canvas/Information(Clone)/Ok");
            Paced(() => GameObject.Find("Canvas/Arena/Arena/Start") != null, "the arena");
            Assert.Empty(card.triggersSet);
            run.server.Routes["photon/connect"] = connect;
            float back = Time.time + 1;
            Paced(() => PhotonNetwork.connected && Time.time > back, "connected again");

            // Lost again out of a room: the game connects again, and its next search has a room.
            int actor = PhotonNetwork.player.ID;
            peer.Drop(actor);
            Paced(() => PhotonNetwork.connected && PhotonNetwork.player.ID != actor, "connected once more");
            run.Do("press Canvas/Arena/Arena/Start", "press Canvas/EnergyEmpty(Clone)/Pub");
            Paced(() => PhotonConnectionManager.IsRoomConnected(), "a room waiting for an opponent", 10);
        }
    }

    /// <summary>
    /// A profile without spirit, asked again, comes complete: the card shows. The player's game
    /// drops and rejoins, the opponent sends its profile again: the ready lock forces the player
    /// ready once more, which counts once; the fight waits for the opponent's ready.
    /// </summary>
    [Fact]
    public void ResentProfileShowsAndEachPlayerIsReadyOnce()
    {
        using (var run = new GameRun().Start())
        {
            Search(run, "max@example.com");
            Paced(() => PhotonNetwork.room != null, "a room waiting for an opponent");
            var peer = new RelayPeer(run.server.Url);
            Paced(() => PhotonNetwork.room.playerCount == 2, "the opponent in the room");
            peer.SendProfil(0, "Jo");
            Hears(peer, "ReceiveAskForSendProfil");
            peer.SendProfil(2, "Jo");
            Hears(peer, "ReceiveReadyChanged");
            Assert.Equal("Jo", run.Shown("Canvas/Player2/Name"));
            Assert.Null(GameObject.Find("Canvas/Information(Clone)"));

            int actor = PhotonNetwork.player.ID;
            peer.Drop(actor);
            Paced(() => PhotonNetwork.room != null && PhotonNetwork.player.ID != actor, "back in the room");
            peer.SendProfil(2, "Jo");
            Hears(peer, "ReceiveReadyChanged");
            Assert.Null(GameObject.Find("Canvas/Versus"));
            peer.Send("ReceiveReadyChanged", true);
            Paced(() => SceneManager.GetActiveScene().name == "SystemFight", "the fight");
        }
    }
}
