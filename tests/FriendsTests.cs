/*
 * Drives the game through its console commands and frame loop to check friend requests, list
 * limits, duel invitations, energy gifts and chat. Assertions read both the scene objects found by
 * path and the in-process server's store. NewPlayer and OpenFriends bring the game to a known
 * screen, while AcceptedFriend and Friendship write and read friendship records directly in the
 * store's set keyed 0, bypassing the UI. HubFriend acts as the friend's device: it opens its own
 * hub connection, keeps every string pushed to it, and sends messages routed by the server's
 * signal id. Each test owns one GameRun and disposes it at its end.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using SignalR.Client._20;
using SignalR.Client._20.Hubs;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Friends, duel and energy, chat: the player's game on the "Friends" screen; the friend is a second
/// account (a second game on the same server, or a hub connection of its own).
/// </summary>
public class FriendsTests
{
    /// <summary>
    /// Path prefix of the Friends screen: rows are found as List/&lt;name&gt;/&lt;button&gt; and
    /// search results as Searched/&lt;name&gt;/&lt;button&gt;, so a renamed scene object breaks
    /// every lookup below.
    /// </summary>
    private const string Friends = "Canvas/Friends/";

    /// <summary>
    /// A new account on a new device, in the main menu; answers its user id.
    /// </summary>
    internal static int NewPlayer(GameRun run, string email)
    {
        // Start defaults to a new device, so there is a fresh data path and no saved account; the
        // sign-up form is reached only after the new-or-restore popup has fired its Show trigger.
        run.Start();
        run.Until(() => run.launcher.newOrRestorePopUp.triggersSet.Contains("Show"), "the sign-in choice");
        // The email doubles as the user name, and the same password is typed into both password
        // fields.
        run.Do("press Canvas/NewOrRestore/New", "type Canvas/NewUser/Form/UserName " + email, "type Canvas/NewUser/Form/Password secret1",
               "type Canvas/NewUser/Form/RePassword secret1", "press Canvas/NewUser/Form/OK");
        run.Until(() => SceneManager.GetActiveScene().name == "Main Menu", "the main menu");
        // The id comes from the game's own profile once the main menu has loaded, not from the
        // server store.
        return GameManager.instance.playerProfil.user.userId;
    }

    internal static void OpenFriends(GameRun run)
    {
        // When already on the Friends screen, it first goes back to the main menu so the screen is
        // built anew; tests rely on this to see records changed directly in the store.
        if (SceneManager.GetActiveScene().name == "Friends")
        {
            run.Do("press Canvas/PortalBar/MainMenu");
            run.Until(() => SceneManager.GetActiveScene().name == "Main Menu", "the main menu");
        }
        run.Do("press Canvas/PortalBar/Friends");
        run.Until(() => GameObject.Find(Friends + "List") != null, "the friends screen");
        // The predicate is never true, so this only runs a bounded batch of frames, giving the
        // list time to fill once its container exists.
        EngineLoop.RunUntil(() => false, 10);
    }

    private static JObject Friendship(GameRun run, int a, int b)
    {
        // The lookup is one-directional: only userId == a with friendId == b matches, so a request
        // from b to a is not found. It returns null when absent, which the tests use to check
        // removal.
        return run.server.Store.Set(0, "friendships").FirstOrDefault(f => (int)f["userId"] == a && (int)f["friendId"] == b);
    }

    internal static JObject AcceptedFriend(GameRun run, string name, int userId)
    {
        // The friend exists only in the store, with no game or device of its own; the returned
        // profile supplies its id.
        var profil = run.server.Store.NewProfile(name, null);
        // Both accepted ids are set, so this is a completed friendship from the start; a pending
        // request carries 0 in friendAcceptedId, as the tests below build it.
        var friendship = new JObject { ["userId"] = userId, ["friendId"] = profil["id"], ["userAcceptedId"] = userId, ["friendAcceptedId"] = profil["id"], ["gifts"] = new JObject() };
        run.server.Store.Set(0, "friendships").Add(friendship);
        return profil;
    }

    /// <summary>
    /// A friend playing on another device: his line to the hub.
    /// </summary>
    public sealed class HubFriend
    {
        /// <summary>
        /// Filled from the connection's callback rather than the game's frame loop, so every read
        /// and write locks the list.
        /// </summary>
        public readonly List<string> received = new List<string>();
        public readonly IHubProxy proxy;

        public HubFriend(GameRun run, int userId)
        {
            // The user id goes in the connection's query string; the constructor then waits until
            // the server has a signal id for that user, which Send needs for routing.
            var connection = new HubConnection(run.server.Url + "/signalr", "userId=" + userId);
            proxy = connection.CreateProxy("GameHub");
            // Every "receive" push is kept, duplicates included, so tests can count messages with
            // Assert.Single.
            proxy.On<string>("receive", m => { lock (received) received.Add(m); });
            connection.Start();
            run.Until(() => GameServer.HubRoutes.SignalIdOf(run.server, userId) != null, "the friend's hub connection");
        }

        /// <summary>
        /// The game sends on its own connection: each check gives it up to 0.1 s of real time, so
        /// frames don't outrun the connection as they would on a busy machine.
        /// </summary>
        public bool Got(string message)
        {
            // Returns false after about 100 ms if the message has not come, so callers wrap it in
            // run.Until, which retries while frames advance.
            return SpinWait.SpinUntil(() => { lock (received) return received.Contains(message); }, 100);
        }

        public void Send(GameRun run, int toUserId, string message)
        {
            // The target's signal id is looked up at each call; messages take pipe-separated forms
            // such as DUEL|<id> or CHAT|<id>|<text>.
            proxy.Invoke("SendToClient", GameServer.HubRoutes.SignalIdOf(run.server, toUserId), message);
        }
    }

    /// <summary>
    /// Two accounts on one server: bob's game asks alice by her game id, then alice's device is
    /// restored so she can accept and later delete him.
    /// </summary>
    [Fact]
    public void PlayerFindsAddsIsAcceptedThenRemoved()
    {
        using (var run = new GameRun())
        {
            int alice = NewPlayer(run, "alice@example.com");
            // Alice's game id and data path are saved before the second sign-up replaces both.
            string aliceGameId = GameManager.instance.playerProfil.user.gameId;
            string aliceDevice = Application.persistentDataPath;

            int bob = NewPlayer(run, "bob@example.com");
            OpenFriends(run);
            run.Do("type " + Friends + "Search " + aliceGameId, "press " + Friends + "SearchButton");
            run.Until(() => GameObject.Find(Friends + "Searched/alice@example.com/Add") != null, "alice found");
            run.Do("press " + Friends + "Searched/alice@example.com/Add");
            run.Until(() => Friendship(run, bob, alice) != null, "the request");
            // A fresh request keeps friendAcceptedId at 0 until the other side accepts.
            Assert.Equal(0, (int)Friendship(run, bob, alice)["friendAcceptedId"]);

            // Putting her path back and starting with newDevice false keeps her saved account, so
            // the game goes straight to the main menu without the sign-in choice.
            Application.persistentDataPath = aliceDevice;
            run.Start(newDevice: false);
            run.Until(() => SceneManager.GetActiveScene().name == "Main Menu", "alice's main menu");
            OpenFriends(run);
            run.Until(() => GameObject.Find(Friends + "List/bob@example.com/Accept") != null, "bob's request");
            // A pending request's row shows an active badge.
            Assert.True(GameObject.Find(Friends + "List/bob@example.com/Badge").activeSelf);
            run.Do("press " + Friends + "List/bob@example.com/Accept");
            run.Until(() => (int)Friendship(run, bob, alice)["friendAcceptedId"] == alice, "the acceptance");
            // Accepting also mails the requester: an InvitationAccepted mail appears in bob's set.
            run.Until(() => run.server.Store.Set(bob, "emails").Any(m => (int)m["type"] == (int)EmailsS.MessageType.InvitationAccepted), "bob's mail");
            Assert.NotNull(GameObject.Find(Friends + "List/bob@example.com/Chat"));
            // Once accepted, the row offers Chat instead of Accept.
            Assert.Null(GameObject.Find(Friends + "List/bob@example.com/Accept"));

            run.Do("press " + Friends + "List/bob@example.com/Delete");
            // Delete asks first through a yes/no popup, whose clone is pressed by its path.
            run.Until(() => PopUpManager.Instance.currentPopUp is PopUpYesNo, "the confirmation");
            run.Do("press Canvas/YesNo(Clone)/Buttons/Yes");
            run.Until(() => GameObject.Find(Friends + "List/bob@example.com") == null, "the row gone");
            // Removal clears both the store record and the game's in-memory list.
            Assert.Null(Friendship(run, bob, alice));
            Assert.Empty(GameManager.instance.friends.list);
        }
    }

    /// <summary>
    /// The friend limit counts pending requests: 49 accepted friends plus dave's request fill the
    /// 50 places.
    /// </summary>
    [Fact]
    public void FullListsAndRefusedRequestShowTheirPopUps()
    {
        using (var run = new GameRun())
        {
            int carol = NewPlayer(run, "carol@example.com");
            for (int i = 0; i < 49; i++)
            {
                AcceptedFriend(run, "friend" + i, carol);
            }
            var dave = run.server.Store.NewProfile("dave", null);
            // Dave's request to carol is pending (friendAcceptedId 0), so her list shows it with
            // an Accept button.
            run.server.Store.Set(0, "friendships").Add(new JObject { ["userId"] = dave["id"], ["friendId"] = carol, ["userAcceptedId"] = dave["id"], ["friendAcceptedId"] = 0, ["gifts"] = new JObject() });
            // Erin has a profile but no friendship, so she can only be found by search.
            var erin = run.server.Store.NewProfile("erin", null);
            OpenFriends(run);
            // 50 = 49 friends + 1 pending request.
            run.Until(() => GameManager.instance.friends.list.Count == 50, "the friends");

            // 49 friends and dave's request: accepting would make 50 game friends with the request.
            run.Do("press " + Friends + "List/dave/Accept");
            run.Until(() => PopUpManager.Instance.currentPopUp is PopUpInfo, "the refusal");
            Assert.Equal("Information(Clone)", PopUpManager.Instance.currentPopUp.name);
            Assert.Equal("Your friends list is full", PopUpManager.Instance.currentPopUp.message.text);
            // The refused accept leaves the record pending.
            Assert.Equal(0, (int)Friendship(run, (int)dave["id"], carol)["friendAcceptedId"]);

            // 50 in the list: no new request.
            run.Do("type " + Friends + "Search " + erin["gameId"], "press " + Friends + "SearchButton");
            run.Until(() => GameObject.Find(Friends + "Searched/erin/Add") != null, "erin found");
            run.Do("press " + Friends + "Searched/erin/Add");
            // Checked straight after the press with no frames run in between, so the FriendLimit
            // popup is already current when the command returns.
            Assert.Equal("FriendLimit(Clone)", PopUpManager.Instance.currentPopUp.name);
            // No request reaches the store.
            Assert.Null(Friendship(run, carol, (int)erin["id"]));

            // The server refuses a second request to the same player.
            run.server.Store.Set(0, "friendships").Clear();
            // The store now holds only carol's own pending request to erin, yet the list is
            // expected to hold 0 after the refresh, so outgoing requests are not counted in it.
            run.server.Store.Set(0, "friendships").Add(new JObject { ["userId"] = carol, ["friendId"] = erin["id"], ["userAcceptedId"] = carol, ["friendAcceptedId"] = 0, ["gifts"] = new JObject() });
            OpenFriends(run);
            run.Until(() => GameManager.instance.friends.list.Count == 0, "the friends refreshed");
            run.Do("type " + Friends + "Search " + erin["gameId"], "press " + Friends + "SearchButton");
            run.Until(() => GameObject.Find(Friends + "Searched/erin/Add") != null, "erin found");
            run.Do("press " + Friends + "Searched/erin/Add");
            // The server's refusal arrives as an info popup whose text begins with "This player".
            run.Until(() => PopUpManager.Instance.currentPopUp is PopUpInfo && PopUpManager.Instance.currentPopUp.message.text.StartsWith("This player"), "the refusal");
        }
    }

    /// <summary>
    /// Covers the Duel button's cooldown, an incoming duel notice, and an energy gift, with bob as
    /// a hub-only friend.
    /// </summary>
    [Fact]
    public void DuelInvitationCooldownAndEnergyGift()
    {
        using (var run = new GameRun())
        {
            int alice = NewPlayer(run, "alice@example.com");
            int bob = (int)AcceptedFriend(run, "bob", alice)["id"];
            var bobHub = new HubFriend(run, bob);
            OpenFriends(run);
            run.Until(() => GameObject.Find(Friends + "List/bob/Duel") != null, "bob's row");
            var duel = GameObject.Find(Friends + "List/bob/Duel").GetComponent<UnityEngine.UI.Button>();
            Assert.True(duel.interactable);

            run.Do("press " + Friends + "List/bob/Duel");
            // The invitation goes over the hub as DUEL|<sender id>.
            run.Until(() => bobHub.Got("DUEL|" + alice), "the invitation");
            // The button locks on press and re-enables by itself when the cooldown ends; the
            // frames run by Until carry it there.
            Assert.False(duel.interactable);
            run.Until(() => NotificationManager.instance.message.text == "Invitation sent", "the notice");
            run.Until(() => duel.interactable, "the end of the cooldown");

            // An incoming DUEL from bob raises a notification whose sub text names him.
            bobHub.Send(run, alice, "DUEL|" + bob);
            run.Until(() => NotificationManager.instance.subNotif.text.Contains(">bob<"), "bob's invitation");
            Assert.StartsWith("From : ", NotificationManager.instance.subNotif.text);
            Assert.Equal("Invitation to a duel", NotificationManager.instance.message.text);

            run.Do("press " + Friends + "List/bob/Energy");
            // Sending energy writes a FriendGift mail with an Energy attachment into bob's set and
            // pushes EMAIL|<sender id> over the hub.
            run.Until(() => bobHub.Got("EMAIL|" + alice), "the gift's notice");
            var gift = run.server.Store.Set(bob, "emails").Single();
            Assert.Equal((int)EmailsS.MessageType.FriendGift, (int)gift["type"]);
            Assert.Contains("\"type\":" + (int)EmailsS.AttachmentType.Energy, (string)gift["attachmentJson"]);
            // The sender's own battlePoint becomes 1 in the store.
            run.Until(() => (int?)run.server.Store.Profile(alice)["battlePoint"] == 1, "the battle point");

            OpenFriends(run);
            run.Until(() => GameObject.Find(Friends + "List/bob/Energy") != null, "bob's row again");
            // The gift is remembered across a rebuild of the screen: the Energy button comes back
            // disabled.
            Assert.False(GameObject.Find(Friends + "List/bob/Energy").GetComponent<UnityEngine.UI.Button>().interactable);
        }
    }

    /// <summary>
    /// Ann's game (a process of its own) invites bob and goes back to the main menu; bob clicks the
    /// notice and opens the invitation's row: both arenas count down, then both meet in the room
    /// named by ann's id, each card showing the other, and fight.
    /// </summary>
    [Fact]
    public void AFriendAcceptsTheDuelAndBothMeetInOneRoom()
    {
        // Two games share one server: run is bob's, and ann's game is driven through SecondHost by
        // object path.
        using (var run = new GameRun())
        using (var ann = new SecondHost(run.server.Url))
        {
            // Path of the duel invitation's row in bob's mailbox, which opens from the
            // notification.
            const string row = "Canvas/MainMenu/Mailbox/Messages/Duel(Clone)/";
            ann.SignUp("ann@example.com");
            ann.Until("Canvas/PortalBar/Friends");
            int bob = NewPlayer(run, "bob@example.com");
            int annId = (int)run.server.Store.FindProfile("ann@example.com")["id"];
            // The friendship is written straight into the store, with ann as requester and both
            // sides accepted.
            run.server.Store.Set(0, "friendships").Add(new JObject { ["userId"] = annId, ["friendId"] = bob, ["userAcceptedId"] = annId, ["friendAcceptedId"] = bob, ["gifts"] = new JObject() });
            OpenFriends(run);
            // Bob passes through the friends screen once, then waits for the invitation in the
            // main menu.
            run.Do("press Canvas/PortalBar/MainMenu");
            run.Until(() => SceneManager.GetActiveScene().name == "Main Menu", "the main menu");
            ann.Press("Canvas/PortalBar/Friends");
            ann.Press(Friends + "List/bob@example.com/Duel");
            // Ann leaves the friends screen only once her refreshed row has sent the invitation.
            run.Until(() => NotificationManager.instance != null && NotificationManager.instance.subNotif.text.Contains(">ann@example.com<"), "ann's invitation");
            ann.Press("Canvas/PortalBar/MainMenu");
            ann.Until("Canvas/MainMenu/Mail");
            run.Do("press Canvas/Notification");
            run.Until(() => GameObject.Find(row + "Open") != null, "the invitation's row");
            Assert.Equal("ann@example.com invites you to a duel", run.Shown(row + "Title"));
            run.Do("press " + row + "Open");
            // Bob's arena countdown must show 9, while ann's only needs to show some number.
            MatchmakingTests.Paced(() => GameObject.Find("Canvas/Arena/Arena/Start/Text") != null && run.Shown("Canvas/Arena/Arena/Start/Text") == "9", "the countdown");
            ann.Until("Canvas/Arena/Arena/Start/Text", text => int.TryParse(text, out _));
            // Neither new account can start on energy, so each side dismisses the energy popup
            // through its Pub button before the fight goes on.
            MatchmakingTests.Paced(() => PopUpManager.Instance.currentPopUp is PopUpEnergy, "no energy to start");
            run.Do("press Canvas/EnergyEmpty(Clone)/Pub");
            ann.Press("Canvas/EnergyEmpty(Clone)/Pub");
            MatchmakingTests.Paced(() => PhotonNetwork.room != null && PhotonNetwork.room.playerCount == 2, "ann in the room", 60, 10);
            // The room takes the inviter's id as its name.
            Assert.Equal(annId.ToString(), PhotonNetwork.room.name);
            MatchmakingTests.Paced(() => run.Shown("Canvas/Player2/Name") == "ann@example.com", "ann's card", 30, 10);
            // Each player card shows the other: bob's Player2 is ann, and ann's Player2 is bob.
            Assert.Equal("bob@example.com", ann.Until("Canvas/Player2/Name", text => text != string.Empty));
            MatchmakingTests.Paced(() => SceneManager.GetActiveScene().name == "SystemFight", "the fight", 60, 10);
            // Ann's side counts as in the fight once her life points exist.
            ann.Until("Canvas/LeftLB/LifePoints");
        }
    }

    /// <summary>
    /// Alice invites bob, then goes to the shop: bob's acceptance is answered BUSY.
    /// </summary>
    [Fact]
    public void AcceptedOutsideTheMainMenuTheInviterIsBusy()
    {
        using (var run = new GameRun())
        {
            int alice = NewPlayer(run, "alice@example.com");
            int bob = (int)AcceptedFriend(run, "bob", alice)["id"];
            var bobHub = new HubFriend(run, bob);
            OpenFriends(run);
            run.Until(() => GameObject.Find(Friends + "List/bob/Duel") != null, "bob's row");
            run.Do("press " + Friends + "List/bob/Duel");
            run.Until(() => bobHub.Got("DUEL|" + alice), "the invitation");
            run.Do("press Canvas/PortalBar/MainMenu");
            run.Until(() => SceneManager.GetActiveScene().name == "Main Menu", "the main menu");
            run.Do("press Canvas/PortalBar/Shop");
            run.Until(() => SceneManager.GetActiveScene().name == "Shop", "the shop");
            // The acceptance is sent only after the shop scene is active, so alice's game is
            // outside the main menu when it arrives.
            bobHub.Send(run, alice, "DUELOK|" + bob);
            run.Until(() => bobHub.Got("BUSY|" + alice), "the busy answer");
        }
    }

    [Fact]
    public void ChatWithAFriend()
    {
        using (var run = new GameRun())
        {
            int alice = NewPlayer(run, "alice@example.com");
            int bob = (int)AcceptedFriend(run, "bob", alice)["id"];
            var bobHub = new HubFriend(run, bob);
            OpenFriends(run);
            run.Until(() => GameObject.Find(Friends + "List/bob/Chat") != null, "bob's row");
            // The chat window is a prefab clone under Chats; each child of its Messages object is
            // one line.
            const string chat = Friends + "Chats/Chat(Clone)/";

            // Opening a chat first asks the friend with CHATREQUEST|<id>, then the window appears.
            run.Do("press " + Friends + "List/bob/Chat");
            run.Until(() => bobHub.Got("CHATREQUEST|" + alice), "the chat request");
            run.Until(() => GameObject.Find(chat + "Input") != null, "the chat window");
            // The first Send, with an empty input, sends nothing: Assert.Single below finds only
            // one CHAT message.
            run.Do("press " + chat + "Send", "type " + chat + "Input hi", "press " + chat + "Send");
            // Lines go out as CHAT|<sender id>|<text>.
            run.Until(() => bobHub.Got("CHAT|" + alice + "|hi"), "the line");
            // A line that comes while alice types leaves what she typed.
            run.Do("type " + chat + "Input how are");
            bobHub.Send(run, alice, "CHAT|" + bob + "|hello");
            // Two lines: alice's own and bob's incoming one.
            run.Until(() => GameObject.Find(chat + "Messages").transform.childCount == 2, "bob's line");
            Assert.Equal("how are", GameObject.Find(chat + "Input").GetComponent<UnityEngine.UI.InputField>().text);
            var lines = GameObject.Find(chat + "Messages").GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.text).ToArray();
            // Lines read "name : text": alice under her email user name, bob under his profile
            // name.
            Assert.Equal(new[] { "alice@example.com : hi", "bob : hello" }, lines);
            Assert.Single(bobHub.received, m => m.StartsWith("CHAT|"));

            bobHub.Send(run, alice, "CHATQUIT|" + bob);
            // Bob's CHATQUIT adds a third line to the window rather than closing it.
            run.Until(() => GameObject.Find(chat + "Messages").transform.childCount == 3, "bob leaving");
            run.Do("press " + chat + "Close");
            // Closing the window sends CHATQUIT for alice.
            run.Until(() => bobHub.Got("CHATQUIT|" + alice), "alice leaving");

            // Bob asks first: opening answers without asking back.
            bobHub.Send(run, alice, "CHATREQUEST|" + bob);
            // The row records bob's request in recieveChatRequest.
            run.Until(() => GameObject.Find(Friends + "List/bob").GetComponent<FriendItemList>().recieveChatRequest, "bob's request");
            run.Do("press " + Friends + "List/bob/Chat");
            run.Until(() => GameObject.Find(chat + "Input") != null, "the chat window again");
            // Still only the earlier CHATREQUEST: answering bob's request sends none.
            Assert.Single(bobHub.received, m => m.StartsWith("CHATREQUEST|"));
        }
    }
}
