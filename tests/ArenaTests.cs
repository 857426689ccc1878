/*
 * UI-driven tests of the arena lobby, the jinrai slots and the energy a search costs. Each test
 * starts a GameRun, makes a fresh account through the sign-in screens with NewPlayer and enters
 * the lobby with OpenLobby. From there it presses scene paths with run.Do and polls with
 * run.Until, whose label names the awaited state. Checks cover both the shown UI and the rows in
 * run.server.Store. Some tests swap an entry of run.server.Routes to make one server call fail, so
 * later steps meet that failure until the route is put back. The other test classes reuse
 * NewPlayer and OpenLobby.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Job 5: the arena lobby, its jinrai slots and the energy that a search costs.
/// </summary>
public class ArenaTests
{
    private const string Lobby = "Canvas/Arena/Arena/";
    /// <summary>
    /// The pop-up is a spawned clone, so paths under this prefix resolve only while it is open, and
    /// GameObject.Find returns null once it closes.
    /// </summary>
    private const string Energy = "Canvas/EnergyEmpty(Clone)/";

    /// <summary>
    /// A new account in "Main Menu"; with jinrais stored for it, the next start loads them.
    /// </summary>
    internal static int NewPlayer(GameRun run, string email, params int[] jinraiIds)
    {
        // The presses that follow need the sign-in pop-up shown, so the wait on its "Show" trigger
        // must come first.
        run.Until(() => run.launcher.newOrRestorePopUp.triggersSet.Contains("Show"), "the sign-in choice");
        run.Do("press Canvas/NewOrRestore/New", "type Canvas/NewUser/Form/UserName " + email, "type Canvas/NewUser/Form/Password secret1",
               "type Canvas/NewUser/Form/RePassword secret1", "press Canvas/NewUser/Form/OK");
        run.Until(() => SceneManager.GetActiveScene().name == "Main Menu", "the main menu");
        // The id is read only once the main menu has loaded, when the profile holds the signed-in
        // user.
        int userId = GameManager.instance.playerProfil.user.userId;
        // Jinrais are written straight into the server store, which the client sees only when it
        // loads the profile. With none given, no restart happens.
        if (jinraiIds.Length > 0)
        {
            foreach (int jinraiId in jinraiIds)
            {
                // The jinrai id doubles as the row id, so passing the same id twice adds two rows
                // with one id.
                run.server.Store.Set(userId, "userjinrais").Add(new JObject { ["id"] = jinraiId, ["jinraiId"] = jinraiId, ["userId"] = userId, ["jinraiLevel"] = 1 });
            }
            // Restarting with newDevice false keeps the account, so the stored jinrais come down
            // with the profile.
            run.Start(newDevice: false);
            run.Until(() => SceneManager.GetActiveScene().name == "Main Menu", "the main menu again");
        }
        return userId;
    }

    /// <summary>
    /// The main menu's arena button, then the lobby's.
    /// </summary>
    internal static void OpenLobby(GameRun run)
    {
        run.Until(() => GameObject.Find("Canvas/ArenaButton") != null, "the arena button");
        run.Do("press Canvas/ArenaButton");
        run.Until(() => GameObject.Find("Canvas/Arena/Initial/Arena") != null, "the arena menu");
        run.Do("press Canvas/Arena/Initial/Arena");
    }

    /// <summary>
    /// Looked up anew on each use, so it follows scene reloads. It is null while no
    /// PhasePre0Manager exists.
    /// </summary>
    private static PhasePre0Manager Manager
    {
        get { return UnityEngine.Object.FindObjectOfType<PhasePre0Manager>(); }
    }

    [Fact]
    public void NewPlayerWatchesAnAdForEnergyAndStartsASearch()
    {
        using (var run = new GameRun().Start())
        {
            int userId = NewPlayer(run, "ann@example.com");
            OpenLobby(run);
            Assert.Equal("Bearu", run.Shown(Lobby + "CurrentSpirit/Name"));
            Assert.Equal("Strength", run.Shown(Lobby + "Affinity/Name"));
            Assert.False(Manager.emptyJinraiWarning.gameObject.activeSelf);

            // The radar's attack corner: Bearu's 100 with the equipment's modifiers, within 0..200.
            StatModifier equipment = GameManager.instance.userWeapons.list.Single().statModifier + GameManager.instance.userShields.list.Single().statModifier;
            // Example: an atkModifier of 20 and a percentAtkModifier of 10 give (100 + 20) * 1.1 =
            // 132. The check below then expects 132 / 200 = 0.66 of the corner's full height.
            float attack = (100 + equipment.atkModifier) * ((equipment.percentAtkModifier + 100) / 100.0f);
            PolygonStat polygon = Manager.polygonStat;
            // Vertices are compared only after the animation settles. The comparison below rounds
            // to one decimal place.
            run.Until(() => !polygon.changeVal, "the radar's animation");
            Assert.Equal(polygon.maxPoints[0].anchoredPosition.y * Mathf.Clamp01(attack / 200), polygon.vertices2d[0].y, 1);

            // A new account has no energy: the start asks for some; the ad gives one, spent at once.
            run.Do("press " + Lobby + "Start");
            Assert.Equal("You need energy to fight. Refill it?", run.Shown(Energy + "Message"));
            // The pop-up stops the start, so the scene stays in the main menu.
            Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);
            run.Do("press " + Energy + "Pub");
            run.Until(() => SceneManager.GetActiveScene().name == "Phase0", "the search");
            // The ad's single energy is already spent by the search, leaving 0.
            Assert.Equal(0, (int)run.server.Store.Profile(userId)["energy"]);
            Assert.Equal(1, (int)run.server.Store.Profile(userId)["spiritId"]);
            // -1 is the stored value of an empty jinrai slot.
            Assert.Equal(-1, (int)run.server.Store.Set(userId, "userspirits").Single()["jinraiIdSlot1"]);
        }
    }

    [Fact]
    public void JinraiSlotIsFilledOnOkAndRestoredOnCancel()
    {
        using (var run = new GameRun().Start())
        {
            // The account owns jinrais 1 and 3, and Bearu's slots start empty.
            int userId = NewPlayer(run, "ben@example.com", 1, 3);
            OpenLobby(run);
            // Two owned jinrais, no slot filled: the warning points at the first slot.
            RectTransform warning = Manager.emptyJinraiWarning;
            // The warning sits under the first empty slot, so its parent's name tells which slot
            // that is.
            run.Until(() => warning.gameObject.activeInHierarchy, "the empty slot warning");
            Assert.Equal("Slot1", warning.parent.name);

            run.Do("press " + Lobby + "Jinrais/Slot1");
            // The Link in the selector's Slot1 marks the slot being edited.
            Assert.True(GameObject.Find("Canvas/Arena/JinraiSelector/Slot1/Link").activeSelf);
            run.Do("press Canvas/Arena/JinraiSelector/Jinrais/HappyTrick", "press Canvas/Arena/JinraiSelector/OK");
            run.Until(() => GameObject.Find(Lobby + "Jinrais/Slot1/Icon") != null, "the jinrai's icon");
            // With Slot1 filled, the warning moves on to the next empty slot.
            Assert.Equal("Slot2", warning.parent.name);
            // The save reaches the server after the icon appears, hence the wait.
            run.Until(() => (int)run.server.Store.Set(userId, "userspirits").Single()["jinraiIdSlot1"] == 1, "the slot saved");

            // Choosing another jinrai and then pressing Cancel must leave HappyTrick (id 1), both
            // on the device and on the server.
            run.Do("press " + Lobby + "Jinrais/Slot1", "press Canvas/Arena/JinraiSelector/Jinrais/Shuriken", "press Canvas/Arena/JinraiSelector/Cancel");
            run.Until(() => GameObject.Find(Lobby + "Jinrais/Slot1/Icon") != null, "the arena again");
            Assert.Equal(1, GameManager.instance.userSpirits.list.Single().jinraiIdSlot1);
            Assert.Equal(1, (int)run.server.Store.Set(userId, "userspirits").Single()["jinraiIdSlot1"]);
        }
    }

    [Fact]
    public void JinraiSelectorListsTheCurrentSpiritsJinraisOnce()
    {
        using (var run = new GameRun().Start())
        {
            int userId = NewPlayer(run, "eve@example.com", 1, 3);
            // A second spirit row is stored for the account, and the restart below loads it.
            run.server.Store.Set(userId, "userspirits").Add(new JObject { ["id"] = 1, ["userId"] = userId, ["spiritId"] = 2, ["name"] = "Birdy" });
            run.Start(newDevice: false);
            run.Until(() => SceneManager.GetActiveScene().name == "Main Menu", "the main menu with Birdy");
            OpenLobby(run);
            // The selector's buttons are joined by name in hierarchy order, so both the count and
            // the order are compared.
            Func<string> listed = () => string.Join(",", GameObject.Find("Canvas/Arena/JinraiSelector/Jinrais").GetComponentsInChildren<Button>().Select(b => b.name));

            run.Do("press " + Lobby + "Spirits/Birdy", "press " + Lobby + "Jinrais/Slot3");
            // Birdy offers only Shuriken, while Bearu below offers both owned jinrais.
            run.Until(() => listed() == "Shuriken", "Birdy's jinrais");
            run.Do("press Canvas/Arena/JinraiSelector/Jinrais/Shuriken", "press Canvas/Arena/JinraiSelector/Cancel");
            // Row index 1 is Birdy's. The nullable cast lets the poll return false, instead of
            // throwing, while the field is still unset. Cancelling on an empty slot saves it as
            // -1.
            run.Until(() => (int?)run.server.Store.Set(userId, "userspirits")[1]["jinraiIdSlot3"] == -1, "Birdy's slot saved empty");

            run.Do("press " + Lobby + "Spirits/Bearu", "press " + Lobby + "Jinrais/Slot1");
            run.Until(() => listed() == "HappyTrick,Shuriken", "Bearu's jinrais");

            run.Do("press Canvas/Arena/JinraiSelector/Cancel", "press " + Lobby + "Back", "press Canvas/Arena/Initial/Back");
            run.Until(() => MenusNavigator.GetCurrentStateStatic() == MenuHolder.Menus.MainMenu, "the main menu");
            OpenLobby(run);
            run.Until(() => MenusNavigator.GetCurrentStateStatic() == MenuHolder.Menus.Arena && Manager.arena.activeSelf, "the lobby again");
            // Leaving and reopening the lobby must not add a second entry for Birdy.
            Assert.Single(GameObject.Find(Lobby + "Spirits").GetComponentsInChildren<PhasePre0SpiritLiteInfo>(), t => t.name == "Birdy");
        }
    }

    [Fact]
    public void GemsRefillTheEnergyOrLeadToTheShop()
    {
        using (var run = new GameRun().Start())
        {
            int userId = NewPlayer(run, "cid@example.com");
            OpenLobby(run);

            // Too few gems: the pop-up closes onto the shop.
            run.Do("press " + Lobby + "Start", "press " + Energy + "Gems");
            // A new account has 0 gems, so the gem refill leads to the shop and closes the pop-up.
            run.Until(() => MenusNavigator.GetCurrentStateStatic() == MenuHolder.Menus.Shop, "the shop");
            Assert.Null(GameObject.Find(Energy + "Gems"));

            // A failed commit gives back the gems and the energy.
            run.Do("press Canvas/ArenaButton");
            // From the shop, the arena button leads straight back to the lobby.
            run.Until(() => GameObject.Find(Lobby + "Start") != null, "the lobby, straight from the shop");
            run.server.Store.Profile(userId)["gems"] = 7;
            // The working handler is kept here and put back before the last part of the test.
            var update = run.server.Routes["Profil/UpdateProfil"];
            int failed = 0;
            // The handler counts its calls and always answers with a server error.
            run.server.Routes["Profil/UpdateProfil"] = r => { failed++; throw new GameServer.ServerError("SQL", 500, "down"); };
            run.Do("press " + Lobby + "Start", "press " + Energy + "Gems");
            // Exactly one failed commit, with the client's gems restored to 7.
            run.Until(() => failed == 1 && GameManager.instance.playerProfil.user.gems == 7, "the gems given back");
            Assert.Equal(0, GameManager.instance.playerProfil.user.energy);
            run.Do("press " + Energy + "Close");
            run.Until(() => GameObject.Find(Energy + "Gems") == null, "the pop-up closed");

            // Enough gems: the energy is full (5 for 5 gems), one is spent on the search.
            run.server.Routes["Profil/UpdateProfil"] = update;
            run.Do("press " + Lobby + "Start", "press " + Energy + "Gems");
            run.Until(() => SceneManager.GetActiveScene().name == "Phase0", "the search");
            // 7 gems less the 5 the refill costs leaves 2.
            Assert.Equal(2, (int)run.server.Store.Profile(userId)["gems"]);
            // The refill fills the energy to 5, and the search spends 1, leaving 4.
            Assert.Equal(4, (int)run.server.Store.Profile(userId)["energy"]);
        }
    }

    [Fact]
    public void EnergySpentElsewhereStopsTheStart()
    {
        using (var run = new GameRun().Start())
        {
            int userId = NewPlayer(run, "dee@example.com");
            OpenLobby(run);
            // The device still counts one energy that the server no longer has.
            GameManager.instance.playerProfil.user.energy = 1;
            run.Do("press " + Lobby + "Start");
            run.Until(() => Manager.startButton.interactable, "the start button back");
            Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);
            // The device's count is corrected to the server's 0.
            Assert.Equal(0, GameManager.instance.playerProfil.user.energy);
            Assert.Equal(0, (int)run.server.Store.Profile(userId)["energy"]);

            // The energy can't be checked: the start button comes back, nothing is spent.
            run.server.Store.Profile(userId)["energy"] = GameManager.instance.playerProfil.user.energy = 1;
            run.server.Routes["profil/GetProfil"] = r => throw new GameServer.ServerError("SQL", 500, "down");
            run.Do("press " + Lobby + "Start");
            // With the profile call failing, the start ends without a search and the button
            // becomes pressable again.
            run.Until(() => Manager.startButton.interactable, "the start button back after the failed check");
            Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);
            // The server's energy is untouched because nothing was spent.
            Assert.Equal(1, (int)run.server.Store.Profile(userId)["energy"]);
        }
    }
}
