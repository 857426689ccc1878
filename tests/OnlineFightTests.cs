using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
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
    /// A new player (setup gets its user id in the main menu) searches and meets the peer, which
    /// then plays its side; the fight says "Fight !".
    /// </summary>
    private static RelayPeer Meet(GameRun run, string email, FightPlayer player, int times = 1, int spiritId = 2, Action<int> setup = null)
    {
        MatchmakingTests.Search(run, email, setup);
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
    /// The player's energy, on the server and in the game.
    /// </summary>
    private static void Energy(GameRun run, int userId, int energy)
    {
        run.server.Store.Profile(userId)["energy"] = energy;
        GameManager.instance.playerProfil.user.energy = energy;
    }

    /// <summary>
    /// The player's spirit hits hard, the peer's (spirit 2) not at all: the first exchange ends the
    /// fight. With energy, the player keeps some after the search.
    /// </summary>
    private static Action<int> Winner(GameRun run, int energy)
    {
        return userId =>
        {
            FightTests.Attacks(5000, 0)(userId);
            Energy(run, userId, energy);
        };
    }

    /// <summary>
    /// The arguments of the first call of that name that the peer heard from the game since the
    /// last look (the calls before it are passed), or null.
    /// </summary>
    private static JArray Heard(RelayPeer peer, string method)
    {
        JObject e;
        while (peer.heard.TryDequeue(out e))
        {
            if ((string)e["method"] == method)
            {
                return (JArray)e["args"];
            }
        }
        return null;
    }

    /// <summary>
    /// Job 10: the other player's game in a process of its own. They fight to the end (a hard
    /// hitting weapon, sent with the profile, ends it at the first won exchange on both sides),
    /// every message acked; a line of one shows on the other; one asks a revenge, the other says
    /// yes, both confirm their bonus: the energy of each is spent and both fight again.
    /// </summary>
    [Fact]
    public void TwoPlayersFightTalkAndTakeARevenge()
    {
        using (var run = new GameRun())
        using (var other = new SecondHost(run.server.Url))
        {
            other.Search("gil@example.com");
            // Its search spent what the ad gave; the fight's start reads the profile again.
            JObject otherProfile = run.server.Store.FindProfile("gil@example.com");
            otherProfile["energy"] = 3;
            run.Start();
            int userId = MatchmakingTests.Search(run, "hub@example.com", id =>
            {
                Energy(run, id, 3);
                GameManager.instance.userWeapons.list.ForEach(w => w.statModifier.atkModifier = 5000);
            });
            var player = new FightPlayer(run) { paced = true, symbol = n => "Rock", react = (n, fight) => "Attack" };
            MatchmakingTests.Paced(() => SceneManager.GetActiveScene().name == "SystemFight", "the fight");
            player.Meet();
            player.ToTheResults();
            Assert.True(FighterManager.instance.IsP1Winner);
            Assert.NotEmpty(PhotonGameNetwork.instance.sentMessage);
            Assert.All(PhotonGameNetwork.instance.sentMessage, m => Assert.True(m.Acked));

            // Both on, a line of one shows on the other.
            ResultsTests.ToTheButtons(run, player);
            other.Until("Canvas/Talks/Lines/GoodGame");
            run.Do("press Canvas/Talks/Lines/GoodGame");
            other.Until("Canvas/Talks/OpponentSentence", text => text == "Good game!", 10);

            run.Do("press " + ResultsTests.Results + "Revenge");
            Assert.Equal("hub@example.com's asking for a revenge. Fight again?", other.Until("Canvas/YesNo(Clone)/Message", null, 10));
            other.Press("Canvas/YesNo(Clone)/Buttons/Yes");
            MatchmakingTests.Paced(() => GameObject.Find(ResultsTests.Results + "Bonus/Confirm") != null, "the bonus screen");
            run.Do("press " + ResultsTests.Results + "Bonus/Confirm");
            other.Press("Canvas/FightOptions/Bonus/Confirm");
            MatchmakingTests.Paced(() => SceneManager.GetActiveScene().name == "SystemFight", "the revenge");
            other.Until("Canvas/LeftLB/LifePoints", null, 10);
            // 3, less the search and the revenge; the other's 3 less the revenge.
            Assert.Equal(1, (int)run.server.Store.Profile(userId)["energy"]);
            Assert.Equal(2, (int)otherProfile["energy"]);
            player = new FightPlayer(run) { paced = true };
            player.Meet();
        }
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
            // Each of the opponent's messages comes twice under its id; its first ack is lost, and
            // that message goes again five seconds later.
            int lost = -1;
            var sent = new List<(int id, float time)>();
            var rpc = run.server.Routes["photon/rpc"];
            run.server.Routes["photon/rpc"] = r =>
            {
                var args = (JArray)r.Input["args"];
                bool game = (int)r.Input["actor"] == PhotonNetwork.player.ID;
                if (!game && (string)r.Input["method"] == "ReceiveAck" && lost < 0)
                {
                    lost = (int)args[0];
                    return new { };
                }
                if (game && args.Count == 2)
                {
                    sent.Add(((int)args[1], Time.time));
                }
                return rpc(r);
            };
            Func<float[]> times = () => { lock (run.server.Store) { return sent.Where(m => m.id == lost).Select(m => m.time).ToArray(); } };
            var player = new FightPlayer(run) { paced = true, react = (n, fight) => "Attack" };
            var peer = Meet(run, "ann@example.com", player, 2, 1);
            player.Until(() => times().Length >= 2, "the message sent again");
            Assert.InRange(times()[1] - times()[0], 4.8f, 5.5f);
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
            int joins = 0;
            var join = run.server.Routes["photon/join"];
            run.server.Routes["photon/join"] = r => { Interlocked.Increment(ref joins); return join(r); };
            peer.Drop(PhotonNetwork.player.ID);
            player.Until(() => GameObject.Find("WebServiceCanvas/PlayerDisconnected(Clone)/Ok") != null, "the warning");
            Assert.True(Time.time - left > PhotonConnectionManager.instance.maxDisconnectionDelay);
            Assert.Equal(0f, Time.timeScale);
            // The room is gone with both: its rejoin is tried every minDelayBetweenTwoReconnection
            // until maxDisconnectionDelay has passed.
            PhotonConnectionManager manager = PhotonConnectionManager.instance;
            Assert.InRange(joins, 2, 1 + (int)(manager.maxDisconnectionDelay / manager.minDelayBetweenTwoReconnection));

            run.Do("press WebServiceCanvas/PlayerDisconnected(Clone)/Ok");
            player.Until(() => SceneManager.GetActiveScene().name == "Main Menu", "the menu");
            Assert.Equal(1f, Time.timeScale);
            Assert.Null(PhotonConnectionManager.instance);
            Assert.Null(Player2Mgr.instance);
        }
    }

    /// <summary>
    /// The results against another player: its lines show and the player's reach it; a revenge
    /// asked and refused; asked of the player, unanswered, then accepted; the other leaving then
    /// turns the talks, the revenge and the bonus screen off and leaves the room.
    /// </summary>
    [Fact]
    public void ResultsTalkAndRevengeUntilTheOpponentLeaves()
    {
        using (var run = new GameRun().Start())
        {
            var player = new FightPlayer(run) { paced = true, symbol = n => "Paper", react = (n, fight) => "Attack" };
            var peer = Meet(run, "dan@example.com", player, setup: Winner(run, 3));
            ResultsTests.ToTheButtons(run, player);
            const string Talks = "Canvas/Talks/";
            run.Until(() => GameObject.Find(Talks + "Lines") != null, "the talks on");
            peer.Send("ReceiveP4Talks", 1);
            MatchmakingTests.Paced(() => run.Shown(Talks + "OpponentSentence") == "Well played!", "the opponent's line");
            run.Do("press " + Talks + "Lines/Thanks");
            MatchmakingTests.Paced(() => peer.heard.Any(e => (string)e["method"] == "ReceiveP4Talks"), "the line sent");
            Assert.Equal(3, (int)Heard(peer, "ReceiveP4Talks")[0]);

            // Asked, refused.
            run.Do("press " + ResultsTests.Results + "Revenge");
            Assert.NotNull(GameObject.Find("Canvas/LoadBar(Clone)"));
            MatchmakingTests.Paced(() => peer.heard.Any(e => (string)e["method"] == "ReceiveRevengeRequest"), "the request");
            Assert.Equal("dan@example.com", (string)Heard(peer, "ReceiveRevengeRequest")[0]);
            peer.Send("ReceiveRevengeAnwser", false);
            MatchmakingTests.Paced(() => GameObject.Find("Canvas/Information(Clone)") != null, "the refusal");
            Assert.Equal("Your opponent declined the revenge", run.Shown("Canvas/Information(Clone)/Message"));
            Assert.Null(GameObject.Find("Canvas/LoadBar(Clone)"));
            Assert.False(GameObject.Find(ResultsTests.Results + "Revenge").GetComponent<UnityEngine.UI.Button>().interactable);
            run.Do("press Canvas/Information(Clone)/Ok");

            // Asking the player: unanswered, the question goes after the time-out.
            peer.Send("ReceiveRevengeRequest", "Jo");
            MatchmakingTests.Paced(() => GameObject.Find("Canvas/YesNo(Clone)") != null, "the question");
            Assert.Equal("Jo's asking for a revenge. Fight again?", run.Shown("Canvas/YesNo(Clone)/Message"));
            float asked = Time.time;
            run.Until(() => GameObject.Find("Canvas/YesNo(Clone)") == null, "the question gone");
            Assert.True(Time.time - asked >= PhotonGameNetwork.instance.timeout);
            Assert.Null(Heard(peer, "ReceiveRevengeAnwser"));

            // Asked again: yes opens the bonus screen.
            peer.Send("ReceiveRevengeRequest", "Jo");
            MatchmakingTests.Paced(() => GameObject.Find("Canvas/YesNo(Clone)/Buttons/Yes") != null, "the question");
            run.Do("press Canvas/YesNo(Clone)/Buttons/Yes");
            MatchmakingTests.Paced(() => peer.heard.Any(e => (string)e["method"] == "ReceiveRevengeAnwser"), "the answer");
            Assert.True((bool)Heard(peer, "ReceiveRevengeAnwser")[0]);
            Assert.NotNull(GameObject.Find(ResultsTests.Results + "Bonus/Confirm"));

            peer.Leave();
            MatchmakingTests.Paced(() => PhotonNetwork.room == null, "the room left");
            Assert.Null(GameObject.Find(ResultsTests.Results + "Bonus"));
            Assert.Null(GameObject.Find(Talks + "Lines"));
            Assert.False(GameObject.Find(ResultsTests.Results + "Revenge").GetComponent<UnityEngine.UI.Button>().interactable);
            Assert.Equal("Phase4", SceneManager.GetActiveScene().name);
        }
    }

    /// <summary>
    /// A revenge asked of a player without energy is refused at once; both asking, each says yes
    /// to the other: both bonuses confirmed (the second yes keeps the confirmation), the energy
    /// spent, the same opponent in a new fight.
    /// </summary>
    [Fact]
    public void RevengeAskedByBothWithEnergyLeadsToANewFight()
    {
        using (var run = new GameRun().Start())
        {
            var player = new FightPlayer(run) { paced = true, symbol = n => "Paper", react = (n, fight) => "Attack" };
            int userId = 0;
            var peer = Meet(run, "eli@example.com", player, setup: id => { userId = id; Winner(run, 3)(id); });
            ResultsTests.ToTheButtons(run, player);
            Energy(run, userId, 0);
            peer.Send("ReceiveRevengeRequest", "Jo");
            MatchmakingTests.Paced(() => peer.heard.Any(e => (string)e["method"] == "ReceiveRevengeAnwser"), "the answer");
            Assert.False((bool)Heard(peer, "ReceiveRevengeAnwser")[0]);
            Assert.Null(GameObject.Find("Canvas/YesNo(Clone)"));

            Energy(run, userId, 2);
            run.Do("press " + ResultsTests.Results + "Revenge");
            MatchmakingTests.Paced(() => peer.heard.Any(e => (string)e["method"] == "ReceiveRevengeRequest"), "the request");
            peer.Send("ReceiveRevengeRequest", "Jo");
            MatchmakingTests.Paced(() => peer.heard.Any(e => (string)e["method"] == "ReceiveRevengeAnwser"), "the answer");
            Assert.True((bool)Heard(peer, "ReceiveRevengeAnwser")[0]);
            Assert.Null(GameObject.Find("Canvas/YesNo(Clone)"));
            MatchmakingTests.Paced(() => GameObject.Find(ResultsTests.Results + "Bonus/Confirm") != null, "the bonus screen");
            run.Do("press " + ResultsTests.Results + "Bonus/Confirm");
            MatchmakingTests.Paced(() => peer.heard.Any(e => (string)e["method"] == "ReceiveBonusPassiveID"), "the bonus sent");
            peer.Send("ReceiveRevengeAnwser", true);
            peer.Send("ReceiveBonusPassiveID", 0);

            MatchmakingTests.Paced(() => SceneManager.GetActiveScene().name == "SystemFight", "the revenge");
            Assert.Equal(1, (int)run.server.Store.Profile(userId)["energy"]);
            new FightPlayer(run) { paced = true }.Meet();
            Assert.Equal("Jo", Player2Mgr.instance.player2.user.userName);
            Assert.Equal("skeleton", FightSystem.instance.skeletonP2.name);
        }
    }
}
