/*
 * Checks shop purchases against the test server's store: each test makes a new player through
 * ArenaTests.NewPlayer, sets gems and battle points on both the store and the device, then presses
 * through tabs, products and the confirm pop-up. Results are read back from the store with Stored
 * and, where the device must agree, from GameManager's profile. The tests cover a gem pack paid
 * through StandInStore, an ad, runes, a chest and a bonus; locked, unaffordable, cancelled and
 * refused purchases; and the resources pop-up that unlocks a smith slot.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Job 15: the shop's articles, bought with gems, battle points, real money or an ad.
/// </summary>
public class ShopTests
{
    private const string Products = "Canvas/Shop/Products/";
    private const string Confirm = "Canvas/ShopConfirmPurchase(Clone)/";

    /// <summary>
    /// A new player in the shop, with these gems and battle points on the server and the device.
    /// </summary>
    private static int OpenShop(GameRun run, string email, int gems, int points)
    {
        // Store and device get the same counts, so the shop starts with both in agreement; the
        // returned id is what Stored reads by.
        int userId = ArenaTests.NewPlayer(run, email);
        run.server.Store.Profile(userId)["gems"] = gems;
        run.server.Store.Profile(userId)["battlePoint"] = points;
        GameManager.instance.playerProfil.user.gems = gems;
        GameManager.instance.playerProfil.user.battlePoint = points;
        run.Until(() => GameObject.Find("Canvas/ShopButton") != null, "the shop button");
        run.Do("press Canvas/ShopButton");
        run.Until(() => GameObject.Find(Products + "gems") != null, "the gems tab");
        return userId;
    }

    private static int Stored(GameRun run, int userId, string field)
    {
        // Reads a profile field back from the store as an int.
        return (int)run.server.Store.Profile(userId)[field];
    }

    [Fact]
    public void NewPlayerBuysWithEachMoney()
    {
        using (var run = new GameRun().Start())
        {
            int userId = OpenShop(run, "shopper@example.com", 20, 50);
            // The real-money pack shows its price and currency from the purchasing store; the ad
            // product shows Free.
            Assert.Equal("0.99", run.Shown(Products + "gems/Price"));
            Assert.Equal("EUR", run.Shown(Products + "gems/Currency"));
            Assert.Equal("Free", run.Shown(Products + "gem/Price"));

            // The store answers unpaid: nothing is given; a paid purchase gives 100 gems.
            run.Do("press " + Products + "gems", "press " + Confirm + "Confirm");
            // The first purchase is answered unpaid: after ten steps the store still holds 20
            // gems.
            for (int i = 0; i < 10; i++) EngineLoop.Step();
            Assert.Equal(20, Stored(run, userId, "gems"));
            // Only the next purchase succeeds; the confirm pop-up is still open, so Confirm is
            // pressed again and 20 + 100 = 120.
            StandInStore.nextPurchaseSucceeds = true;
            run.Do("press " + Confirm + "Confirm");
            run.Until(() => Stored(run, userId, "gems") == 120 && GameObject.Find(Confirm) == null, "the paid gems");

            // An ad gives one gem.
            run.Do("press " + Products + "gem");
            // The ad adds one gem: 120 + 1 = 121.
            run.Until(() => Stored(run, userId, "gems") == 121, "the ad's gem");

            // Runes for 10 gems.
            run.Do("press Canvas/Shop/Tabs/Runes", "press " + Products + "spiritrunes_bearu", "press " + Confirm + "Confirm");
            run.Until(() => GameObject.Find(Confirm) == null, "the runes");
            // Runes cost 10: 121 - 10 = 111 on both store and device, and the rune with id 1 now
            // counts 5.
            Assert.Equal(111, Stored(run, userId, "gems"));
            Assert.Equal(5, (int)run.server.Store.Profile(userId)["runes"].Single(r => (int)r["id"] == 1)["count"]);
            Assert.Equal(111, GameManager.instance.playerProfil.user.gems);

            // A skin opens a chest for 5 gems.
            run.Do("press Canvas/Shop/Tabs/Skins", "press " + Products + "WoodChest", "press " + Confirm + "Confirm");
            run.Until(() => GameObject.Find("Canvas/Chest(Clone)") != null && GameObject.Find(Confirm) == null, "the chest");
            // The chest costs 5 more: 111 - 5 = 106.
            Assert.Equal(106, Stored(run, userId, "gems"));

            // A passive bonus for 50 battle points.
            run.Do("press Canvas/Shop/Tabs/Bonus", "press " + Products + "Antidote", "press " + Confirm + "Confirm");
            // The Antidote takes all 50 battle points and makes one passive bonus record with
            // count 1.
            run.Until(() => run.server.Store.Set(userId, "passivebonus").Count == 1 && GameObject.Find(Confirm) == null, "the bonus");
            Assert.Equal(1, (int)run.server.Store.Set(userId, "passivebonus").Single()["count"]);
            Assert.Equal(0, Stored(run, userId, "battlePoint"));
        }
    }

    [Fact]
    public void LockedShortCancelledAndRefusedPurchasesTakeNothing()
    {
        using (var run = new GameRun().Start())
        {
            // No gems and 50 battle points: enough for the Antidote, not for runes.
            int userId = OpenShop(run, "locked@example.com", 0, 50);
            run.Do("press Canvas/Shop/Tabs/Bonus");
            Assert.Equal("Level 5 required.", run.Shown(Products + "Cleanse/Description"));
            // Cleanse is locked by level, and its button cannot be pressed.
            Assert.False(GameObject.Find(Products + "Cleanse").GetComponent<Button>().interactable);

            run.Do("press " + Products + "Antidote", "press " + Confirm + "Cancel");
            // Cancel closes the pop-up without spending the 50 points.
            EngineLoop.Step();
            Assert.Null(GameObject.Find(Confirm));
            Assert.Equal(50, GameManager.instance.playerProfil.user.battlePoint);
            run.Do("press Canvas/Shop/Tabs/Runes", "press " + Products + "spiritrunes_bearu");
            // With 0 gems the rune's confirm button is disabled.
            Assert.False(GameObject.Find(Confirm + "Confirm").GetComponent<Button>().interactable);
            run.Do("press " + Confirm + "Cancel", "press Canvas/Shop/Tabs/Bonus");
            EngineLoop.Step();

            // The server refuses the bonus: the price comes back.
            run.server.Routes["UserPassiveBonus/AddOrUpdate"] = r => { throw new GameServer.ServerError("SQL", 500, "down"); };
            run.Do("press " + Products + "Antidote", "press " + Confirm + "Confirm");
            run.Until(() => Stored(run, userId, "battlePoint") == 0, "the price taken");
            run.Until(() => Stored(run, userId, "battlePoint") == 50, "the price given back");
            Assert.Empty(run.server.Store.Set(userId, "passivebonus"));
        }
    }

    /// <summary>
    /// The spend pop-up, through the smith's slot 2 (100 gems): short, a refused commit, short on the
    /// server, enough.
    /// </summary>
    [Fact]
    public void SpendPopUpUnlocksASmithSlot()
    {
        const string Use = "Canvas/UseRessources(Clone)/";
        const string Unlock = "Canvas/Armory/Smith/Slot2/Lock/Unlock";
        using (var run = new GameRun().Start())
        {
            // 50 gems, half of what slot 2 costs.
            int userId = ArenaTests.NewPlayer(run, "smithy@example.com");
            run.server.Store.Profile(userId)["gems"] = 50;
            GameManager.instance.playerProfil.user.gems = 50;
            run.Do("press Canvas/PortalBar/Equipment");
            run.Until(() => GameObject.Find(Unlock) != null, "the smith");
            // Opening the shop once makes the ShopManager found below; leaving it on the Runes tab
            // means a gems product found later shows the pop-up switched tabs.
            run.Do("press Canvas/ShopButton");
            run.Until(() => GameObject.Find(Products + "gems") != null, "the shop");
            ShopManager shop = Object.FindObjectOfType<ShopManager>();
            run.Do("press Canvas/Shop/Tabs/Runes", "press Canvas/Header/Back");
            run.Until(() => GameObject.Find(Unlock) != null, "the smith again");

            // Too few gems: the shop turns to its gems tab, nothing is spent.
            run.Do("press " + Unlock);
            Assert.Equal("100", run.Shown(Use + "Confirm/Count"));
            // The cost is shown in red when the gems fall short.
            Assert.Equal(Color.red, GameObject.Find(Use + "Confirm/Count").GetComponent<Text>().color);
            run.Do("press " + Use + "Confirm");
            Assert.Contains(shop.productVertical.Cast<Transform>(), t => t.name == "gems");
            run.Until(() => GameObject.Find(Use) == null, "the pop-up closed");
            Assert.Equal(50, Stored(run, userId, "gems"));

            // The commit is refused: the gems come back and the slot stays locked.
            run.server.Store.Profile(userId)["gems"] = 150;
            GameManager.instance.playerProfil.user.gems = 150;
            // The working route is kept so it can be put back after the failure.
            var update = run.server.Routes["Profil/UpdateProfil"];
            run.server.Routes["Profil/UpdateProfil"] = r => { throw new GameServer.ServerError("SQL", 500, "down"); };
            run.Do("press " + Unlock, "press " + Use + "Confirm");
            run.Until(() => GameObject.Find("Canvas/Information(Clone)") != null, "the failure");
            Assert.Equal("The purchase failed", run.Shown("Canvas/Information(Clone)/Message"));
            // The failed commit leaves the device at 150 gems.
            Assert.Equal(150, GameManager.instance.playerProfil.user.gems);
            run.Until(() => GameObject.Find(Use) == null, "the pop-up closed");

            run.server.Routes["Profil/UpdateProfil"] = update;

            // Spent elsewhere: the device counts 150 gems, the server 60; nothing is spent.
            run.server.Store.Profile(userId)["gems"] = 60;
            // The device holds 150 while the store holds 60: nothing is spent and the device takes
            // the store's 60.
            run.Do("press " + Unlock, "press " + Use + "Confirm");
            run.Until(() => GameObject.Find(Use) == null, "the pop-up closed");
            Assert.Equal(60, Stored(run, userId, "gems"));
            Assert.Equal(60, GameManager.instance.playerProfil.user.gems);

            run.server.Store.Profile(userId)["gems"] = 150;
            GameManager.instance.playerProfil.user.gems = 150;
            run.Do("press " + Unlock, "press " + Use + "Confirm");
            // Enough on both sides: the slot's state turns to 0 and 150 - 100 = 50 gems remain.
            run.Until(() => (int)run.server.Store.Set(userId, "smith").Single()["forgeSlot2"]["slotState"] == 0, "the slot unlocked");
            Assert.Equal(50, Stored(run, userId, "gems"));
        }
    }
}
