using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Job 10: a fight between two players' games, its messages and acks, a lost connection, the
/// revenge and the talk lines after it.
/// </summary>
public class OnlineFightTests
{
    /// <summary>
    /// A new player searches and meets the peer, which then plays its side; the fight says "Fight !".
    /// </summary>
    private static RelayPeer Meet(GameRun run, string email, FightPlayer player, int times = 1, int spiritId = 2)
    {
        MatchmakingTests.Search(run, email);
        MatchmakingTests.Paced(() => PhotonNetwork.room != null, "a room waiting for an opponent");
        var peer = new RelayPeer(run.server.Url);
        MatchmakingTests.Paced(() => PhotonNetwork.room.playerCount == 2, "the opponent in the room");
        peer.SendProfil(spiritId, "Jo");
        peer.Play(times);
        MatchmakingTests.Paced(() => SceneManager.GetActiveScene().name == "SystemFight", "the fight");
        player.Meet();
        return peer;
    }

    /// <summary>
    /// Both sides' fights hurt alike (the opponent plays the player's spirit and equipment).
    /// </summary>
    private static void SameLife(GameRun run)
    {
        string left = run.Shown("Canvas/LeftLB/LifePoints");
        Assert.NotEqual("1000 / 1000", left);
        Assert.Equal(left, run.Shown("Canvas/RightLB/LifePoints"));
    }

    [Fact]
    public void MessagesAreAppliedOnceAndOutliveALostConnection()
    {
        using (var run = new GameRun().Start())
        {
            // Each of the opponent's messages comes twice under its id.
            var player = new FightPlayer(run) { paced = true, react = (n, fight) => "Attack" };
            var peer = Meet(run, "ann@example.com", player, 2, 1);
            player.Until(() => player.exchange == 3, "the third exchange");
            SameLife(run);

            int actor = PhotonNetwork.player.ID;
            string room = PhotonNetwork.room.name;
            peer.Drop(actor);
            player.Until(() => PhotonNetwork.room != null && PhotonNetwork.player.ID != actor, "back in the room");
            Assert.Equal(room, PhotonNetwork.room.name);
            player.Until(() => player.exchange == 6, "the sixth exchange");
            SameLife(run);
            player.ToTheResults();
            Assert.All(PhotonGameNetwork.instance.sentMessage, m => Assert.True(m.Acked));
        }
    }

    [Fact]
    public void OpponentGoneThenConnectionLostWarnsAndLeavesForTheMenu()
    {
        using (var run = new GameRun().Start())
        {
            var player = new FightPlayer(run) { paced = true, react = (n, fight) => "Attack" };
            var peer = Meet(run, "bea@example.com", player);
            player.Until(() => player.exchange == 2, "the second exchange");
            peer.Leave();
            player.Until(() => PhotonNetwork.room.playerCount == 1, "the opponent gone");
            float left = Time.time;
            peer.Drop(PhotonNetwork.player.ID);
            player.Until(() => GameObject.Find("WebServiceCanvas/PlayerDisconnected(Clone)/Ok") != null, "the warning");
            Assert.True(Time.time - left > PhotonConnectionManager.instance.maxDisconnectionDelay);
            Assert.Equal(0f, Time.timeScale);

            run.Do("press WebServiceCanvas/PlayerDisconnected(Clone)/Ok");
            player.Until(() => SceneManager.GetActiveScene().name == "Main Menu", "the menu");
            Assert.Equal(1f, Time.timeScale);
            Assert.Null(PhotonConnectionManager.instance);
            Assert.Null(Player2Mgr.instance);
        }
    }
}
