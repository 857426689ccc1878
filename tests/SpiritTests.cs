/*
 * Drives the spirits' screen of a running game against the test server kept by GameRun.
 * SpiritsPlayer seeds a player in the server store: xp, Birdy's runes and an owned skin. It then
 * starts the game and opens the SpiritSelector scene. Each test presses UI paths under the Tower
 * and Purchase prefixes, then waits with run.Until until both GameManager and the server store
 * show the result. The tests cover an unlock followed by applying a skin, a failed unlock retried
 * through a yes/no prompt next to a spirit whose conditions are unmet, and a rune count too low
 * for the cost.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The spirits' screen: the roster, unlocking a spirit with its runes, its skins.
/// </summary>
public class SpiritTests
{
    /// <summary>
    /// Root of the list and details panels; every UI path in these tests is built on it or on
    /// Purchase.
    /// </summary>
    private const string Tower = "Canvas/Tower/";
    /// <summary>
    /// The purchase pop-up is instantiated at run time, so its object carries the "(Clone)" suffix.
    /// </summary>
    private const string Purchase = "Canvas/SpiritPurchase(Clone)/";

    /// <summary>
    /// A player of this xp with these runes of Birdy (spirit 2) who owns the BirdyNight skin,
    /// back in the game and on the spirits' screen.
    /// </summary>
    private static int SpiritsPlayer(GameRun run, string email, int xp, int birdyRunes)
    {
        int userId = FriendsTests.NewPlayer(run, email);
        // The profile is edited before run.Start, so the game loads these values when it signs in.
        var profil = run.server.Store.Profile(userId);
        profil["level"] = new JObject { ["xp"] = xp };
        profil["runes"] = new JArray { new JObject { ["id"] = 2, ["count"] = birdyRunes } };
        // Records skin 2 of Birdy as already owned, which is why the selector later shows no Buy
        // button for it.
        run.server.Store.Set(userId, "userspiritskins").Add(new JObject { ["id"] = 1, ["userId"] = userId, ["spiritSkinId"] = 2, ["name"] = "BirdyNight" });
        run.Start(newDevice: false);
        run.Until(() => SceneManager.GetActiveScene().name == "Main Menu", "the main menu");
        SceneLoader.LoadSceneStatic("SpiritSelector", null, 0f, null);
        // The grid is filled after the scene loads, so the test waits for Birdy's entry rather
        // than for the scene name.
        run.Until(() => GameObject.Find(Tower + "List/Grid/Birdy") != null, "the spirits' list");
        return userId;
    }

    private static JObject ServerSpirit(GameRun run, int userId, int spiritId)
    {
        // The server works on its own thread, so the store is read under its lock. FirstOrDefault
        // gives null until the spirit exists, and the Until conditions rely on that.
        lock (run.server.Store) return run.server.Store.Set(userId, "userspirits").FirstOrDefault(s => (int)s["spiritId"] == spiritId);
    }

    [Fact]
    public void SpiritIsUnlockedWithItsRunesAndAnOwnedSkinApplied()
    {
        using (var run = new GameRun())
        {
            // Birdy costs 100 runes (checked below), so 100 runes is exactly enough and leaves 0
            // after the unlock.
            int userId = SpiritsPlayer(run, "tower@example.com", 2500, 100);
            // Only the starting spirit, Bearu, is unlocked, out of the three spirits in the grid.
            Assert.Equal("Spirits unlocked 1 / 3", run.Shown(Tower + "List/Count"));
            Assert.Equal("Bearu", GameObject.Find(Tower + "List/Grid").transform.GetChild(0).name);
            Assert.False(GameObject.Find(Tower + "List/Grid/Birdy/Lock") == null);

            // A spirit not unlocked yet shows its default skin first.
            run.Do("press " + Tower + "List/Grid/Birdy", "press " + Tower + "Details/Skins");
            // The default skin is the first in the list, so nothing lies to its left.
            Assert.False(GameObject.Find(Tower + "Details/SkinSelector/Left").GetComponent<Button>().interactable);
            Assert.Null(GameObject.Find(Tower + "Details/SkinSelector/Buy"));
            run.Do("press " + Tower + "Details/SkinSelector/Cancel", "press " + Tower + "Details/Unlock");
            Assert.Equal("100", run.Shown(Purchase + "Cost"));
            // Confirm is enabled because the 100 runes cover the cost of 100.
            Assert.True(GameObject.Find(Purchase + "Confirm").GetComponent<Button>().interactable);
            run.Do("press " + Purchase + "Confirm");
            // The unlock must reach both the game's spirit list and the server's userspirits set.
            run.Until(() => GameManager.instance.userSpirits.list.Count == 2 && ServerSpirit(run, userId, 2) != null, "Birdy unlocked");
            // 100 runes minus a cost of 100 leaves a count of 0 on the server.
            run.Until(() => { lock (run.server.Store) return (int)run.server.Store.Profile(userId)["runes"].Single(r => (int)r["id"] == 2)["count"] == 0; }, "Birdy's runes spent");
            // Unlocking also makes Birdy the player's current spirit, and the Unlock button goes
            // away.
            Assert.Equal(2, GameManager.instance.playerProfil.user.spiritId);
            Assert.Null(GameObject.Find(Tower + "Details/Unlock"));

            run.Do("press " + Tower + "Details/Skins", "press " + Tower + "Details/SkinSelector/Right");
            // One step right reaches BirdyNight, which is owned, so there is still no Buy button.
            Assert.Null(GameObject.Find(Tower + "Details/SkinSelector/Buy"));
            run.Do("press " + Tower + "Details/SkinSelector/Apply");
            run.Until(() => (int)ServerSpirit(run, userId, 2)["spiritSkinId"] == 2, "the skin on the server");
            run.Until(() => GameManager.instance.userSpirits.GetFromId(2).selectedSkin == 2, "the skin in the game");
            // Applying a skin closes the skin selector.
            Assert.Null(GameObject.Find(Tower + "Details/SkinSelector"));

            run.Do("press " + Tower + "Details/Back");
            Assert.Equal("Spirits unlocked 2 / 3", run.Shown(Tower + "List/Count"));
        }
    }

    [Fact]
    public void FailedUnlockIsRetriedAndUnmetConditionsKeepConfirmOff()
    {
        using (var run = new GameRun())
        {
            int userId = SpiritsPlayer(run, "retry@example.com", 2500, 100);
            // The real handler is kept so that it can be put back for the retry.
            var addOrUpdate = run.server.Routes["UserSpirits/AddOrUpdate"];
            // Every AddOrUpdate call now fails with a 500 error.
            run.server.Routes["UserSpirits/AddOrUpdate"] = r => throw new GameServer.ServerError("Server", 500, "down");
            run.Do("press " + Tower + "List/Grid/Birdy", "press " + Tower + "Details/Unlock", "press " + Purchase + "Confirm");
            run.Until(() => GameObject.Find("Canvas/YesNo(Clone)") != null, "the retry question");
            Assert.Equal("Could not reach the server, try again", run.Shown("Canvas/YesNo(Clone)/Message"));
            // After the failure the game still lists only the starting spirit.
            Assert.Single(GameManager.instance.userSpirits.list);

            run.server.Routes["UserSpirits/AddOrUpdate"] = addOrUpdate;
            // Yes sends the request again, and this time it reaches the restored handler.
            run.Do("press Canvas/YesNo(Clone)/Buttons/Yes");
            run.Until(() => GameManager.instance.userSpirits.list.Count == 2 && ServerSpirit(run, userId, 2) != null, "Birdy unlocked");

            // The third spirit asks for level 5 and 10 wins.
            run.Do("press " + Tower + "Details/Back", "press " + Tower + "List/Grid/Dragon", "press " + Tower + "Details/Unlock");
            // At 2500 xp the player is below level 5, so Confirm stays off even though the button
            // can be found.
            Assert.False(GameObject.Find(Purchase + "Confirm").GetComponent<Button>().interactable);
            Assert.Equal("<color=#990000>Reach level 5</color>\n<color=#990000>Win 10 fights</color>\n", run.Shown(Purchase + "Conditions"));
            Assert.Equal("300", run.Shown(Purchase + "Cost"));
            // Birdy's unlock left 0 runes, below the cost of 300, so the cost is shown in red.
            Assert.Equal(Color.red, GameObject.Find(Purchase + "Cost").GetComponent<Text>().color);
        }
    }

    [Fact]
    public void ShortRunesLeadToTheShop()
    {
        using (var run = new GameRun())
        {
            // 40 runes is below Birdy's cost of 100.
            int userId = SpiritsPlayer(run, "short@example.com", 2500, 40);
            run.Do("press " + Tower + "List/Grid/Birdy", "press " + Tower + "Details/Unlock");
            Assert.Equal(Color.red, GameObject.Find(Purchase + "Cost").GetComponent<Text>().color);
            run.Do("press " + Purchase + "Confirm");
            // Confirm stays pressable when runes are short. It closes the pop-up and opens the
            // shop instead of buying.
            run.Until(() => MenusNavigator.GetCurrentStateStatic() == MenuHolder.Menus.Shop && GameObject.Find("Canvas/SpiritPurchase(Clone)") == null, "the shop");
            Assert.Single(run.server.Store.Set(userId, "userspirits"));
            // Neither the spirit set nor the rune count on the server changed.
            Assert.Equal(40, (int)run.server.Store.Profile(userId)["runes"][0]["count"]);
        }
    }
}
