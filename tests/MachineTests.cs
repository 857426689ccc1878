/*
 * Drives the main menu's gambling machine, and the one on a won fight's results screen, through
 * the running game. A helper creates a player, writes battle points, gems and xp into the server's
 * stored profile, restarts on the same device and opens the machine. Each test then presses
 * through the UI with run.Do, waits with run.Until, and checks both sides: the server store
 * (battle points, gems, saved equipment, runes, parchment) and the client's profile, labels and
 * animator triggers. Some tests replace server routes with failing handlers to test refunds.
 * Others seed UnityEngine.Random so that the outcome of a chest draw is known in advance.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Job 14: the main menu's gambling machine: paid with battle points (or a gem), an item drawn,
/// saved and described, its link to where the item is.
/// </summary>
public class MachineTests
{
    /// <summary>
    /// Scene paths used with GameObject.Find and run.Do; the two pop-ups are instantiated prefabs,
    /// which is why their names carry Unity's (Clone) suffix.
    /// </summary>
    private const string Machine = "Canvas/GamblingMachine/";
    private const string Gems = "Canvas/GamblingGems(Clone)/";
    private const string Codex = "Canvas/GameCenterContent(Clone)/";

    /// <summary>
    /// A new player with these battle points and gems (and xp) on the server, back in the game, at
    /// the machine.
    /// </summary>
    private static int MachinePlayer(GameRun run, string email, int battlePoints, int gems, int xp = 0, System.Action<int> seed = null)
    {
        // The seed callback runs before the profile is edited and before the restart, so whatever
        // it adds to the store is already there when the game loads it.
        int userId = FriendsTests.NewPlayer(run, email);
        seed?.Invoke(userId);
        var profil = run.server.Store.Profile(userId);
        profil["battlePoint"] = battlePoints;
        profil["gems"] = gems;
        profil["level"] = new JObject { ["xp"] = xp };
        // Restarting on the same device, after the store was edited, lets the client load the
        // battle points, gems and xp written just above.
        run.Start(newDevice: false);
        run.Until(() => SceneManager.GetActiveScene().name == "Main Menu", "the main menu");
        run.Do("press Canvas/MachineButton");
        run.Until(() => GameObject.Find(Machine + "Machine") != null, "the machine");
        // A condition that never holds makes RunUntil run out its limit of 10, leaving a few
        // frames after the machine is found before any test presses it.
        EngineLoop.RunUntil(() => false, 10);
        return userId;
    }

    private static GiftMachine TheMachine()
    {
        // Looked up afresh on every call, so it always reads the machine currently in the scene;
        // it throws if the machine is gone.
        return GameObject.Find(Machine + "Machine").GetComponent<GiftMachine>();
    }

    private static bool Ready()
    {
        // Ready means the machine's button shows its ready sprite and the back button is
        // interactable. Tests wait on it after a draw or a pop-up, and assert it is false while
        // the gem pop-up is open.
        return TheMachine().button.sprite == TheMachine().rdyButton && TheMachine().backButton.interactable;
    }

    private static int Stored(GameRun run, int userId, string field)
    {
        // Reads the server's copy of the profile, not the client's. The int cast throws if the
        // field is missing.
        return (int)run.server.Store.Profile(userId)[field];
    }

    [Fact]
    public void PaidDrawSavesDescribesAndLinksToTheItem()
    {
        using (var run = new GameRun())
        {
            // 120 points pay for exactly one draw: the assertions below put the price at 50,
            // leaving 70.
            int userId = MachinePlayer(run, "lucky@example.com", 120, 0);
            var weapons = run.server.Store.Set(userId, "userweapons");
            var shields = run.server.Store.Set(userId, "usershields");
            // Counts are taken before any draw so the single new entry can be found in whichever
            // list the chest's item lands in.
            int weaponCount = weapons.Count, equipment = weapons.Count + shields.Count;

            // The codex lists the level's chest, kind by kind; the machine waits until it closes.
            run.Do("press " + Machine + "Codex");
            run.Until(() => GameObject.Find(Codex + "Grid/GameCenterItem(Clone)") != null, "the codex");
            var rows = GameObject.Find(Codex + "Grid").GetComponentsInChildren<ScrollableGCItem>();
            // Each row is either a category heading or an item, and the selector reads whichever
            // label is active, so the expected order interleaves headings and item names.
            Assert.Equal(new[] { "Hammers", "WoodenHammer", "IronHammer", "Shields", "WoodenShield", "IronShield" },
                rows.Select(r => r.categoryTxt.gameObject.activeSelf ? r.categoryTxt.text : r.equipmentNameTxt.text));
            // rows[2] is the IronHammer row, whose power range reads 6 - 10.
            Assert.Equal("6 - 10", rows[2].powerTxt.text);
            run.Do("press " + Machine + "Machine");
            EngineLoop.RunUntil(() => false, 10);
            // While the codex is open, the press above sets no animator trigger, so no draw
            // starts.
            Assert.Empty(TheMachine().machineAnimator.triggersSet);
            run.Do("press " + Codex + "Close");
            run.Until(() => GameObject.Find(Codex + "Close") == null && Ready(), "the codex closed");

            run.Do("press " + Machine + "Machine");
            run.Until(() => TheMachine().machineAnimator.triggersSet.Contains("Start"), "the draw");
            // The price is taken as the draw starts: 120 - 50 = 70, both on the server and in the
            // label.
            Assert.Equal(70, Stored(run, userId, "battlePoint"));
            Assert.Equal("70", run.Shown(Machine + "BattlePoints"));
            run.Until(() => weapons.Count + shields.Count == equipment + 1, "the item saved");
            // Whichever list grew holds the prize. Its equipmentId is looked up in the client's
            // weapon or shield catalogue to get the name the description must show.
            bool weapon = weapons.Count > weaponCount;
            string looted = (weapon ? GameManager.instance.weapons : GameManager.instance.shields).GetFromId((int)(weapon ? weapons : shields).Last()["equipmentId"]).Name;
            Assert.Equal(looted, run.Shown(Machine + "Description/Equipment/Name"));
            Assert.Equal(weapon ? "Attack" : "Defense", run.Shown(Machine + "Description/Equipment/MainStat"));

            // Pressed again while it draws: nothing.
            run.Do("press " + Machine + "Machine", "press " + Machine + "Link");
            // Both presses land mid-draw; the checks below show no second Start trigger, no second
            // charge and no move away from the machine.
            EngineLoop.RunUntil(() => false, 10);
            Assert.Single(TheMachine().machineAnimator.triggersSet, "Start");
            Assert.Equal(70, Stored(run, userId, "battlePoint"));
            Assert.Equal(MenuHolder.Menus.GamblingMachine, MenusNavigator.GetCurrentStateStatic());

            // The reveal's end, then a tap: ready again.
            run.Until(() => TheMachine().itemDescriptionButton.isInteractable, "the reveal's end");
            run.Do("press " + Machine + "Machine");
            run.Until(() => TheMachine().machineAnimator.triggersSet.Contains("End") && Ready(), "ready again");

            // Once the machine is ready, the link opens the Armory menu on the item just drawn.
            run.Do("press " + Machine + "Link");
            Assert.Equal(MenuHolder.Menus.Armory, MenusNavigator.GetCurrentStateStatic());
            run.Until(() => GameObject.Find("Canvas/Armory/Equipment/Name") != null, "the armory");
            Assert.Equal(looted, run.Shown("Canvas/Armory/Equipment/Name"));
        }
    }

    [Fact]
    public void ShortOfPointsAGemPaysWithoutGemsTheShopClosedReady()
    {
        using (var run = new GameRun())
        {
            // A full inventory is told of on the way in.
            int userId = MachinePlayer(run, "short@example.com", 20, 0, 0, id =>
            {
                // Clones the first stored shield until there are 50, each with the next id, so the
                // inventory is full before the game loads.
                var shields = run.server.Store.Set(id, "usershields");
                while (shields.Count < 50)
                {
                    var shield = (JObject)shields[0].DeepClone();
                    shield["id"] = shields.Count + 1;
                    shields.Add(shield);
                }
            });
            Assert.Equal("Your inventory is full: new equipment will be sent to your mailbox", run.Shown("Canvas/Information(Clone)/Message"));
            run.Do("press Canvas/Information(Clone)/Ok");
            run.Do("press " + Machine + "Machine");
            run.Until(() => GameObject.Find(Gems + "Confirm") != null, "the gem pop-up");
            // With 20 points and no gems, the pop-up reads 30, the gap between the 20 points held
            // and the 50-point price.
            Assert.Equal("30", run.Shown(Gems + "Message"));
            Assert.False(Ready());
            run.Do("press " + Gems + "Close");
            run.Until(() => GameObject.Find(Gems + "Close") == null && Ready(), "ready after closing");

            run.Do("press " + Machine + "Machine");
            run.Until(() => GameObject.Find(Gems + "Confirm") != null, "the gem pop-up");
            run.Do("press " + Gems + "Confirm");
            // With no gems to pay, confirming leads to the shop's gems tab instead of a draw.
            run.Until(() => MenusNavigator.GetCurrentStateStatic() == MenuHolder.Menus.Shop && GameObject.Find("Canvas/Shop/Products/gems") != null, "the gems tab");

            // Gems are raised on the server while the shop is shown. The machine is then reopened
            // from the main-menu button.
            run.server.Store.Profile(userId)["gems"] = 2;
            run.Do("press Canvas/MachineButton");
            run.Until(() => GameObject.Find(Machine + "Machine") != null && Ready(), "the machine");
            EngineLoop.RunUntil(() => false, 10);
            run.Do("press " + Machine + "Machine");
            run.Until(() => GameObject.Find(Gems + "Confirm") != null, "the gem pop-up");
            run.Do("press " + Gems + "Confirm");
            run.Until(() => TheMachine().machineAnimator.triggersSet.Contains("Start"), "the draw");
            // The gem pays for the draw: 2 becomes 1, and the 20 battle points stay untouched.
            Assert.Equal(1, Stored(run, userId, "gems"));
            Assert.Equal(20, Stored(run, userId, "battlePoint"));
        }
    }

    [Fact]
    public void FailedSaveGivesBackWhatPaid()
    {
        using (var run = new GameRun())
        {
            // Level 11: the gold chest (runes, a bonus, parchment, a spirit), whose saves all fail
            // after the payment.
            int userId = MachinePlayer(run, "unlucky@example.com", 60, 1, 60000);
            int updates = 0;
            var update = run.server.Routes["Profil/UpdateProfil"];
            // Only the first profile update, the 60-point payment, reaches the real handler. Every
            // later one throws, so the server keeps 10 while the client goes back to 60.
            run.server.Routes["Profil/UpdateProfil"] = r => ++updates == 1 ? update(r) : throw new GameServer.ServerError("SQL", 500, "down");
            // Passive bonus and spirit saves fail too, so whichever kind of item the gold chest
            // gives, its save fails.
            foreach (string route in new[] { "UserPassiveBonus/AddOrUpdate", "UserSpirits/AddOrUpdate" })
            {
                run.server.Routes[route] = r => throw new GameServer.ServerError("SQL", 500, "down");
            }
            run.Do("press " + Machine + "Machine");
            run.Until(Ready, "ready again after the failed save");
            Assert.Equal(10, Stored(run, userId, "battlePoint"));
            Assert.Equal(60, GameManager.instance.playerProfil.user.battlePoint);
            Assert.Equal("60", run.Shown(Machine + "BattlePoints"));
            // The failed save sets no Start trigger, so no reveal is shown.
            Assert.DoesNotContain("Start", TheMachine().machineAnimator.triggersSet);

            // Paid with a gem: the gem comes back.
            run.server.Routes["Profil/UpdateProfil"] = r => ++updates == 3 ? update(r) : throw new GameServer.ServerError("SQL", 500, "down");
            // The counter is shared with the first half, so only the third update call overall
            // passes: the gem payment, as the wait for the stored gems to reach 0 shows.
            run.Do("press " + Machine + "Machine");
            run.Until(() => GameObject.Find(Gems + "Confirm") != null, "the gem pop-up");
            run.Do("press " + Gems + "Confirm");
            run.Until(() => Stored(run, userId, "gems") == 0, "the gem paid");
            run.Until(Ready, "ready again after the failed save");
            // The client holds its gem again, and its battle points now match the server's 10.
            Assert.Equal(1, GameManager.instance.playerProfil.user.gems);
            Assert.Equal(10, GameManager.instance.playerProfil.user.battlePoint);
        }
    }

    [Fact]
    public void ItemFoundOnTheLastRedrawIsGivenAndCounted()
    {
        using (var run = new GameRun())
        {
            // Level 11, every spirit owned: the gold chest's spirit is found nowhere, and the
            // machine draws again, favouring the rarer items.
            int userId = MachinePlayer(run, "redraw@example.com", 120, 0, 60000, id =>
            {
                // The store starts with one spirit; it is cloned under ids 2 and 3.
                var bearu = run.server.Store.Set(id, "userspirits").Single();
                foreach (int spiritId in new[] { 2, 3 })
                {
                    var spirit = (JObject)bearu.DeepClone();
                    spirit["id"] = spiritId;
                    spirit["spiritId"] = spiritId;
                    run.server.Store.Set(id, "userspirits").Add(spirit);
                }
            });
            Chest gold = GameManager.instance.chests.GetFromId(2);
            Chest.ChestItem found = null;
            // Searches seeds 0 to 999 for one where the first draw and the first redraw,
            // GetRandomChestItem(0, 11 / 50f), both give no value, and the second redraw gives
            // runes or parchment. First throws if no seed in the range fits.
            int seed = Enumerable.Range(0, 1000).First(s =>
            {
                UnityEngine.Random.InitState(s);
                bool nothing = gold.GetRandomChestItem().value == null && gold.GetRandomChestItem(0, 11 / 50f).value == null;
                // found is reassigned on every try, so once First stops it holds the item of the
                // chosen seed.
                found = gold.GetRandomChestItem(0, 11 / 50f);
                return nothing && (found.type == Chest.ChestItemTypes.SpiritRunes || found.type == Chest.ChestItemTypes.JinraiParchment);
            });
            run.Do("press " + Machine + "Machine");
            // The seed is set after the press but before the frames run, so the draws the machine
            // makes during those frames repeat the sequence found above.
            UnityEngine.Random.InitState(seed);
            run.Until(() => TheMachine().machineAnimator.triggersSet.Contains("Start"), "the draw");
            var profil = run.server.Store.Profile(userId);
            // Runes show x5 and store a runes entry with count 5; parchment shows x3 and a stored
            // count of 3.
            if (found.type == Chest.ChestItemTypes.SpiritRunes)
            {
                Assert.Equal("x5", run.Shown(Machine + "Machine/Count"));
                Assert.Equal(5, (int)profil["runes"].Single()["count"]);
            }
            else
            {
                Assert.Equal("x3", run.Shown(Machine + "Machine/Count"));
                Assert.Equal(3, (int)profil["jinraiParchment"]);
            }

            // Nothing found on any redraw: the price comes back and the machine is ready again.
            run.Until(() => TheMachine().itemDescriptionButton.isInteractable, "the reveal's end");
            run.Do("press " + Machine + "Machine");
            run.Until(() => TheMachine().machineAnimator.triggersSet.Contains("End") && Ready(), "ready again");
            // Finds a seed where the draw and both redraws give no value.
            int none = Enumerable.Range(0, 1000).First(s =>
            {
                UnityEngine.Random.InitState(s);
                return gold.GetRandomChestItem().value == null && gold.GetRandomChestItem(0, 11 / 50f).value == null && gold.GetRandomChestItem(0, 11 / 50f).value == null;
            });
            run.Do("press " + Machine + "Machine");
            UnityEngine.Random.InitState(none);
            // The server keeps the second payment (70 - 50 = 20) while the client's profile is
            // back at 70.
            run.Until(() => Stored(run, userId, "battlePoint") == 20 && Ready(), "ready after nothing found");
            Assert.Equal(70, GameManager.instance.playerProfil.user.battlePoint);
            // No second Start trigger was set for the empty draw.
            Assert.Single(TheMachine().machineAnimator.triggersSet, t => t == "Start");
        }
    }

    [Fact]
    public void ResultsMachineAfterAWinLinksToTheArmoryInTheMainMenu()
    {
        using (var run = new GameRun().Start())
        {
            const string Results = "Canvas/FightOptions/Rewards/Gambling/";
            // This player's attacks are meant to end in a win, which brings the results screen's
            // rewards and their machine.
            var player = new FightPlayer(run, "winner@example.com", null, FightTests.Attacks(5000, 0));
            int userId = GameManager.instance.playerProfil.user.userId;
            ResultsTests.ToTheButtons(run, player);
            run.Until(() => GameObject.Find(Results + "Machine") != null, "the machine shown");
            EngineLoop.RunUntil(() => false, 10);
            var machine = GameObject.Find(Results + "Machine").GetComponent<GiftMachine>();
            run.Do("press " + Results + "Machine");
            run.Until(() => machine.machineAnimator.triggersSet.Contains("Start"), "the draw");
            // The draw starts with 0 battle points stored, and the results machine leaves that
            // value unchanged.
            Assert.Equal(0, Stored(run, userId, "battlePoint"));
            // Home stays disabled while the draw plays.
            Assert.False(GameObject.Find("Canvas/FightOptions/Home").GetComponent<Button>().interactable);

            run.Until(() => machine.itemDescriptionButton.isInteractable, "the reveal's end");
            string looted = run.Shown(Results + "Description/Equipment/Name");
            run.Do("press " + Results + "Link");
            // The link leaves the fight for the Main Menu scene and opens the Armory on the same
            // item.
            run.Until(() => SceneManager.GetActiveScene().name == "Main Menu" && MenusNavigator.GetCurrentStateStatic() == MenuHolder.Menus.Armory
                && GameObject.Find("Canvas/Armory/Equipment/Name") != null, "the armory");
            Assert.Equal(looted, run.Shown("Canvas/Armory/Equipment/Name"));
            // No Player2Mgr instance remains after leaving the fight.
            Assert.Null(Player2Mgr.instance);
        }
    }
}
