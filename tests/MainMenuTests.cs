/*
 * Walks a newly signed-up player through the main menu's screens. It checks the menu navigator's
 * state, the header labels, the avatar pop-up, the back key and the badges. Helpers sign up
 * through the new-user form, wait for the Main Menu scene with its loader hidden, and wait for a
 * given menu. Badge data (a mail, a busy forge slot, friendships) is written into the server store
 * and picked up by restarting on the same device; notifications come through a friend's hub.
 */
using System;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Job 3: the main menu's screens, back and history, badges, the header and the avatar.
/// </summary>
public class MainMenuTests
{
    public static void NewPlayer(GameRun run, string email)
    {
        const string form = "Canvas/NewUser/Form/";
        // The sign-in choice is shown through its animator's Show trigger; waiting for it keeps
        // the presses below from landing before the form is up.
        run.Until(() => run.launcher.newOrRestorePopUp.triggersSet.Contains("Show"), "the sign-in choice");
        // Both password fields get the same value, so the form is accepted.
        run.Do("press Canvas/NewOrRestore/New", "type " + form + "UserName " + email, "type " + form + "Password secret1",
               "type " + form + "RePassword secret1", "press " + form + "OK");
        InMainMenu(run);
    }

    /// <summary>
    /// The "Main Menu" scene is loaded and its first menu change has finished.
    /// </summary>
    public static void InMainMenu(GameRun run)
    {
        // The loader being inactive marks that the first menu change has finished, not just that
        // the scene has loaded.
        run.Until(() => SceneManager.GetActiveScene().name == "Main Menu" && MenusNavigator.GetCurrentStateStatic() == MenuHolder.Menus.MainMenu
                        && !GameObject.Find("Canvas").transform.Find("MenuLoader").gameObject.activeSelf, "the main menu");
    }

    public static void Menu(GameRun run, MenuHolder.Menus menu)
    {
        // The menu's object under Canvas is named after the enum value, so a menu counts as open
        // only once its state is set and its object exists.
        run.Until(() => MenusNavigator.GetCurrentStateStatic() == menu && GameObject.Find("Canvas/" + menu) != null, "the menu " + menu);
    }

    private static bool Shows(string path)
    {
        // A badge counts as shown when its Image is enabled; Find throws if the path does not
        // exist.
        return GameObject.Find(path).GetComponent<Image>().enabled;
    }

    [Fact]
    public void PlayerMovesBetweenScreensPicksAnAvatarAndSeesMailBadge()
    {
        using (var run = new GameRun().Start())
        {
            NewPlayer(run, "alice@example.com");
            Assert.Equal("1", run.Shown("Canvas/Header/Level"));
            Assert.Equal("alice@example.com", run.Shown("Canvas/Header/Name"));
            // A new player at level 1 with no xp shows 00%.
            Assert.Equal("00%", run.Shown("Canvas/Header/XpPercent"));
            Assert.False(Shows("Canvas/MainMenu/Mail/Badge"));

            run.Do("press Canvas/Header/Profile");
            Menu(run, MenuHolder.Menus.UserProfile);
            // Moving to a menu removes the previous menu's object.
            Assert.Null(GameObject.Find("Canvas/MainMenu"));
            run.Do("press Canvas/Header/Back");
            Menu(run, MenuHolder.Menus.MainMenu);

            run.Do("press Canvas/Header/Avatar");
            run.Until(() => GameObject.Find("Canvas/Scrollable(Clone)") != null, "the avatars");
            // The second avatar in the grid is picked and validated, which stores avatarId 2 on
            // the server and shows the Kitsy sprite.
            run.Do("press Canvas/Scrollable(Clone)/Grid/ScrollableItem(Clone)[1]", "press Canvas/Scrollable(Clone)/Valid");
            int userId = GameManager.instance.playerProfil.user.userId;
            run.Until(() => (int)run.server.Store.Profile(userId)["avatarId"] == 2, "the avatar on the server");
            run.Until(() => GameObject.Find("Canvas/Scrollable(Clone)") == null, "the avatars closed");
            Assert.Equal("Kitsy", GameObject.Find("Canvas/Header/Avatar/Picture").GetComponent<Image>().sprite.name);

            // The mail is added straight to the store, so only the restart below lets the client
            // see it.
            run.server.Store.Set(userId, "emails").Add(new JObject { ["id"] = 7, ["destinationId"] = userId, ["subject"] = "Hello", ["expiration"] = DateTime.UtcNow.AddDays(3) });
            run.Start(newDevice: false);
            InMainMenu(run);
            run.Until(() => Shows("Canvas/MainMenu/Mail/Badge"), "the mail badge");
        }
    }

    [Fact]
    public void NavigatorRefusesUnknownStateAndBacksToMainMenuWhenHistoryIsEmpty()
    {
        using (var run = new GameRun().Start())
        {
            NewPlayer(run, "bea@example.com");
            var navigator = UnityEngine.Object.FindObjectOfType<MenusNavigator>();
            // An unknown state name is ignored, so the current state stays MainMenu.
            navigator.ChangeState("Nowhere");
            EngineLoop.Step();
            Assert.Equal(MenuHolder.Menus.MainMenu, MenusNavigator.GetCurrentStateStatic());

            // The first change was not put in the history: back stays on the main menu.
            run.Do("press Canvas/Header/Back");
            Menu(run, MenuHolder.Menus.MainMenu);
            run.Do("press Canvas/Header/Profile");
            Menu(run, MenuHolder.Menus.UserProfile);
            run.Do("press Canvas/Header/Back");
            Menu(run, MenuHolder.Menus.MainMenu);
            // Returning from UserProfile leaves it as the previous state, read with the history
            // ignored.
            Assert.Equal(MenuHolder.Menus.UserProfile, MenusNavigator.GetPreviousStateHistoryIgnoredStatic());
        }
    }

    [Fact]
    public void AvatarPopUpWaitsForAPickAndBackKeyCancelsItBeforeLeavingTheMenu()
    {
        using (var run = new GameRun().Start())
        {
            NewPlayer(run, "cid@example.com");
            run.Do("press Canvas/Header/Profile");
            Menu(run, MenuHolder.Menus.UserProfile);
            run.Do("press Canvas/Header/Avatar");
            // Valid stays disabled until an avatar is picked.
            Assert.False(GameObject.Find("Canvas/Scrollable(Clone)/Valid").GetComponent<Button>().interactable);
            Assert.Equal(2, GameObject.Find("Canvas/Scrollable(Clone)/Grid").transform.childCount);
            run.Do("press Canvas/Scrollable(Clone)/Grid/ScrollableItem(Clone)[0]");
            // A pick is previewed in the header at once, before validation.
            Assert.Equal("Birdy", GameObject.Find("Canvas/Header/Avatar/Picture").GetComponent<Image>().sprite.name);
            Assert.True(GameObject.Find("Canvas/Scrollable(Clone)/Valid").GetComponent<Button>().interactable);
            // Touch gestures are switched off while the pop-up is open.
            Assert.False(FingerGestures.Instance.gameObject.activeSelf);

            // The back key closes the pop-up (a cancel) and leaves the menu where it is.
            run.Do("key Escape");
            run.Until(() => GameObject.Find("Canvas/Scrollable(Clone)") == null, "the avatars closed");
            Assert.Equal(MenuHolder.Menus.UserProfile, MenusNavigator.GetCurrentStateStatic());
            // Cancelling puts the header back to the stored avatar, Bearu, and leaves avatarId at
            // 0.
            Assert.Equal("Bearu", GameObject.Find("Canvas/Header/Avatar/Picture").GetComponent<Image>().sprite.name);
            Assert.True(FingerGestures.Instance.gameObject.activeSelf);
            Assert.Equal(0, GameManager.instance.playerProfil.user.avatarId);

            // With the pop-up gone, a second Escape acts as back and leaves the profile for the
            // main menu.
            run.Do("key Escape");
            Menu(run, MenuHolder.Menus.MainMenu);
        }
    }

    [Fact]
    public void FinishedForgeShowsItsBadgeWhenItsTimerEnds()
    {
        using (var run = new GameRun().Start())
        {
            NewPlayer(run, "dan@example.com");
            int userId = GameManager.instance.playerProfil.user.userId;
            var smith = run.server.Store.Set(userId, "smith")[0];
            smith["forgeSlot1"]["slotState"] = (int)ForgeSlot.State.Busy;
            // A busy slot due to finish 3 seconds from now.
            smith["forgeSlot1"]["endForging"] = DateTime.UtcNow.AddSeconds(3);

            run.Start(newDevice: false);
            InMainMenu(run);
            EngineLoop.Step();
            // Right after loading, the slot is still busy and the badge is off.
            Assert.False(Shows("Canvas/PortalBar/Equipment/Badge"));
            var end = DateTime.UtcNow.AddSeconds(10);
            // The timer runs on real time, so frames are stepped with short sleeps for up to 10
            // seconds, waiting for the badge.
            while (!Shows("Canvas/PortalBar/Equipment/Badge") && DateTime.UtcNow < end)
            {
                EngineLoop.Step();
                System.Threading.Thread.Sleep(20);
            }
            Assert.True(Shows("Canvas/PortalBar/Equipment/Badge"));
        }
    }

    [Fact]
    public void FriendRequestBadgeAndDuelNoticeThatLeadsToTheMailbox()
    {
        using (var run = new GameRun().Start())
        {
            NewPlayer(run, "ida@example.com");
            int ida = GameManager.instance.playerProfil.user.userId;
            var bob = run.server.Store.NewProfile("bob", null);
            var carol = run.server.Store.NewProfile("carol", null);
            // Friendships are kept in the store under user 0, shared by every player.
            var friendships = run.server.Store.Set(0, "friendships");
            // Accepted by both sides: a plain friendship, with no badge.
            friendships.Add(new JObject { ["userId"] = ida, ["friendId"] = bob["id"], ["userAcceptedId"] = ida, ["friendAcceptedId"] = bob["id"], ["gifts"] = new JObject() });
            // friendAcceptedId 0 leaves the second one as a request waiting for this player, which
            // is what lights the friends badge.
            friendships.Add(new JObject { ["userId"] = carol["id"], ["friendId"] = ida, ["userAcceptedId"] = carol["id"], ["friendAcceptedId"] = 0, ["gifts"] = new JObject() });
            run.Start(newDevice: false);
            InMainMenu(run);
            run.Until(() => Shows("Canvas/PortalBar/Friends/Badge"), "carol's request");

            var bobHub = new FriendsTests.HubFriend(run, (int)bob["id"]);
            run.Do("press Canvas/Header/Profile");
            Menu(run, MenuHolder.Menus.UserProfile);
            // The duel invitation arrives while the profile menu is open.
            bobHub.Send(run, ida, "DUEL|" + bob["id"]);
            run.Until(() => NotificationManager.instance.anim.triggersSet.Contains("Show"), "bob's invitation");
            run.Do("press Canvas/Notification");
            // Pressing the notification leads back to the main menu with the mailbox open.
            Menu(run, MenuHolder.Menus.MainMenu);
            Assert.NotNull(GameObject.Find("Canvas/MainMenu/Mailbox"));
        }
    }
}
