/*
 * Tests for the armory, played through GameRun. ArmoryPlayer seeds a new player's server profile,
 * equipment and smith slot 1, restarts the game and opens the armory. Each fact then presses
 * through the inventory, the forge pop-up, the smith slots and the resource confirmation. It waits
 * on the server store and checks the scrap, gem and stat values it records. The facts cover a
 * forged stat and its rising cost, retrieving a finished slot, unlocking slots in order, spending
 * a smith point, and the refusals for short scrap and a full inventory, plus finishing a forge
 * early with gems.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The armory: the inventory, forging a stat with scrap, the smith's slots and points.
/// </summary>
public class EquipmentTests
{
    private const string Armory = "Canvas/Armory/";
    private const string Forge = "Canvas/Forge(Clone)/";
    /// <summary>
    /// Slot number and child path are appended to this path, as in Slot + "1/Forge/Retrieve".
    /// </summary>
    private const string Slot = "Canvas/Armory/Smith/Slot";
    /// <summary>
    /// A confirmation pop-up that shows a resource cost, used for slot unlocks and for finishing
    /// sooner.
    /// </summary>
    private const string UseRessources = "Canvas/UseRessources(Clone)/";

    /// <summary>
    /// A player with this scrap and these gems who owns a rare iron hammer (attack 12, health 6,
    /// id 10) and a rare iron shield (id 11) that smith slot 1 forges, done for a minute (or done in
    /// so many minutes); back in the game and in the armory.
    /// </summary>
    private static int ArmoryPlayer(GameRun run, string email, int scrap, int gems, int moreShields = 0, int doneInMinutes = -1)
    {
        int userId = FriendsTests.NewPlayer(run, email);
        var profil = run.server.Store.Profile(userId);
        profil["forgeScrap"] = scrap;
        profil["gems"] = gems;
        // Weapon 10 is seeded with attack 12 and health 6; the test later forges its health stat.
        run.server.Store.Set(userId, "userweapons").Add(Equipment(userId, 10, 2, 2, new JObject { ["atkModifier"] = 12, ["healthModifier"] = 6 }));
        for (int i = 0; i < moreShields; i++)
        {
            // The filler shields use ids from 100, rarity 1 and defence 6. They are used only to
            // fill the shield inventory.
            run.server.Store.Set(userId, "usershields").Add(Equipment(userId, 100 + i, 1, 1, new JObject { ["defModifier"] = 6 }));
        }
        var shield = Equipment(userId, 11, 2, 2, new JObject { ["defModifier"] = 12 });
        // Shield 11 is marked as forging, to match slot 1, which refers to it by
        // forgingEquipmentId.
        shield["forging"] = true;
        run.server.Store.Set(userId, "usershields").Add(shield);
        var smith = run.server.Store.Set(userId, "smith").Single();
        // Slot 1 is in state 1 until endForging. The default of -1 minutes puts the end a minute
        // in the past, so the slot is already finished, while 25 gives 25 minutes still to go.
        smith["forgeSlot1"] = new JObject { ["name"] = "SlotNB1", ["slotNumber"] = 1, ["slotState"] = 1, ["forgingEquipmentId"] = 11, ["equipmentType"] = 1, ["endForging"] = DateTime.UtcNow.AddMinutes(doneInMinutes) };
        run.Start(newDevice: false);
        run.Until(() => SceneManager.GetActiveScene().name == "Main Menu", "the main menu");
        run.Do("press Canvas/PortalBar/Equipment");
        // The armory counts as open once weapon 10's inventory item exists.
        run.Until(() => GameObject.Find(Armory + "Inventory/Items/Weapon10") != null, "the armory");
        return userId;
    }

    private static JObject Equipment(int userId, int id, int equipmentId, int rarity, JObject modifier)
    {
        return new JObject { ["id"] = id, ["userId"] = userId, ["equipmentId"] = equipmentId, ["rarity"] = rarity, ["modifier"] = modifier };
    }

    private static JObject ServerEquipment(GameRun run, int userId, string set, int id)
    {
        // Single throws unless exactly one entry in the set has this id.
        return run.server.Store.Set(userId, set).Single(e => (int)e["id"] == id);
    }

    [Fact]
    public void StatIsForgedWithScrapAndAFinishedSlotRetrievedAndAPointConfirmed()
    {
        using (var run = new GameRun())
        {
            // Starts with 100 scrap and 500 gems.
            int userId = ArmoryPlayer(run, "armory@example.com", 100, 500);
            Assert.Equal("2 / 50", run.Shown(Armory + "Inventory/Weapons"));
            Assert.Equal("12", run.Shown(Armory + "Inventory/Items/Weapon10/MainStat"));

            run.Do("press " + Armory + "Inventory/Items/Weapon10");
            Assert.Equal("IronHammer", run.Shown(Armory + "Equipment/Name"));
            Assert.Equal("Health +6", run.Shown(Armory + "Equipment/Stats/Health/Stat"));
            run.Do("press " + Armory + "Equipment/Forge");
            // The first health forge costs 40 scrap. Afterwards the server holds 100 − 40 = 60
            // scrap and health 7, and the next forge costs 45.
            Assert.Equal("40", run.Shown(Forge + "Stats/StatSlotForge(Clone)/Forge/Cost"));
            run.Do("press " + Forge + "Stats/StatSlotForge(Clone)/Forge");
            run.Until(() => (int)ServerEquipment(run, userId, "userweapons", 10)["modifier"]["healthModifier"] == 7, "the forged stat on the server");
            Assert.Equal(60, (int)run.server.Store.Profile(userId)["forgeScrap"]);
            Assert.Equal(7, GameManager.instance.userWeapons.GetFromId(10).statModifier.healthModifier);
            run.Until(() => run.Shown(Forge + "Stats/StatSlotForge(Clone)/Stat") == "Health +7", "the forged stat shown");
            Assert.Equal("45", run.Shown(Forge + "Stats/StatSlotForge(Clone)/Forge/Cost"));

            run.Do("press " + Forge + "Close");
            run.Until(() => GameObject.Find("Canvas/Forge(Clone)") == null, "the forge closed");
            Assert.Equal("Health +7", run.Shown(Armory + "Equipment/Stats/Health/Stat"));

            Assert.Equal("1", run.Shown(Armory + "Smith/Level"));
            // Slot 1 is already finished, so Retrieve is shown. Retrieving raises shield 11's
            // defence from 12 to 13, clears its forging flag, frees the slot and gives the smith
            // 100 xp.
            run.Do("press " + Slot + "1/Forge/Retrieve");
            Assert.Equal("Your equipment is forged", run.Shown("Canvas/Information(Clone)/Message"));
            run.Do("press Canvas/Information(Clone)/Ok");
            run.Until(() => run.Shown(Armory + "Equipment/Name") == "IronShield", "the forged shield shown");
            var shield = ServerEquipment(run, userId, "usershields", 11);
            Assert.Equal(13, (int)shield["modifier"]["defModifier"]);
            Assert.False((bool)shield["forging"]);
            run.Until(() => (int)run.server.Store.Set(userId, "smith").Single()["forgeSlot1"]["slotState"] == 0, "the slot free on the server");
            Assert.Equal(100, (int)run.server.Store.Set(userId, "smith").Single()["xp"]);

            // Slot 3 has no unlock button while slot 2 is still locked.
            Assert.Null(GameObject.Find(Slot + "3/Lock/Unlock"));
            run.Do("press " + Slot + "2/Lock/Unlock");
            // Unlocking slot 2 costs 100 gems, 500 − 100 = 400. After that, slot 3 offers Unlock.
            Assert.Equal("100", run.Shown(UseRessources + "Confirm/Count"));
            run.Do("press " + UseRessources + "Confirm");
            run.Until(() => (int)run.server.Store.Set(userId, "smith").Single()["forgeSlot2"]["slotState"] == 0, "slot 2 open on the server");
            Assert.Equal(400, (int)run.server.Store.Profile(userId)["gems"]);
            Assert.Equal("Slot 2", run.Shown(Slot + "2/Available/SlotNb"));
            Assert.Equal("Unlock", run.Shown(Slot + "3/Lock/Title"));

            // The single available point is put on the improvement, which leaves 0 points and
            // disables More. Confirming stores bonusXpSpendPoints 1, and the bonus shows Lv.2.
            run.Do("press " + Armory + "Smith/Points", "press " + Armory + "Smith/Improvement/More");
            Assert.Equal("Points:0", run.Shown(Armory + "Smith/Improvement/Available"));
            Assert.False(GameObject.Find(Armory + "Smith/Improvement/More").GetComponent<Button>().interactable);
            run.Do("press " + Armory + "Smith/Improvement/Confirm");
            run.Until(() => (int)run.server.Store.Set(userId, "smith").Single()["bonusXpSpendPoints"] == 1, "the point on the server");
            Assert.Equal("Lv.2", run.Shown(Armory + "Smith/Improvement/XpBonus/Level"));
        }
    }

    [Fact]
    public void ShortScrapFullInventoryAndSlotThreeBeforeTwoAreRefused()
    {
        using (var run = new GameRun())
        {
            // 30 scrap, no gems and 48 filler shields; with the seeded shields the inventory reads
            // 50 / 50, shown in red.
            int userId = ArmoryPlayer(run, "refused@example.com", 30, 0, 48);
            Assert.Equal("50 / 50", run.Shown(Armory + "Inventory/Shields"));
            Assert.Equal(Color.red, GameObject.Find(Armory + "Inventory/Shields").GetComponent<Text>().color);

            run.Do("press " + Armory + "Inventory/Items/Weapon10", "press " + Armory + "Equipment/Forge", "press " + Forge + "Stats/StatSlotForge(Clone)/Forge");
            // The forge costs 40 against 30 scrap, so NeedRecycle reports 10 missing. The forge
            // button stays disabled until Ok is pressed.
            run.Until(() => GameObject.Find("Canvas/NeedRecycle(Clone)") != null, "the missing scrap");
            Assert.Equal("10", run.Shown("Canvas/NeedRecycle(Clone)/Missing"));
            Assert.False(GameObject.Find(Forge + "Stats/StatSlotForge(Clone)/Forge").GetComponent<Button>().interactable);
            run.Do("press Canvas/NeedRecycle(Clone)/Ok");
            run.Until(() => GameObject.Find(Forge + "Stats/StatSlotForge(Clone)/Forge").GetComponent<Button>().interactable, "the forge button back");
            // The refusal changes nothing on the server: health stays 6 and scrap stays 30.
            Assert.Equal(6, (int)ServerEquipment(run, userId, "userweapons", 10)["modifier"]["healthModifier"]);
            Assert.Equal(30, (int)run.server.Store.Profile(userId)["forgeScrap"]);
            run.Do("press " + Forge + "Close");

            // With the shield inventory full, retrieving the finished shield is refused, and slot
            // 1 stays in state 1 on the server.
            run.Do("press " + Slot + "1/Forge/Retrieve");
            Assert.Equal("Make room in your inventory first", run.Shown("Canvas/Information(Clone)/Message"));
            Assert.Equal(1, (int)run.server.Store.Set(userId, "smith").Single()["forgeSlot1"]["slotState"]);

            Assert.Equal("Unlock", run.Shown(Slot + "2/Lock/Title"));
            // Slot 2 can be unlocked for 100, while slot 3 only reads Locked and has no button.
            Assert.Equal("100", run.Shown(Slot + "2/Lock/Unlock/Price"));
            Assert.Equal("Locked", run.Shown(Slot + "3/Lock/Title"));
            Assert.Null(GameObject.Find(Slot + "3/Lock/Unlock"));
        }
    }

    [Fact]
    public void ForgingIsFinishedSoonerForGems()
    {
        using (var run = new GameRun())
        {
            // 10 gems and a forge that ends in 25 minutes, so slot 1 shows the time left instead
            // of Retrieve.
            int userId = ArmoryPlayer(run, "sooner@example.com", 0, 10, 0, 25);
            Assert.Null(GameObject.Find(Slot + "1/Forge/Retrieve"));
            run.Do("press " + Slot + "1/Forge/TimeLeft/RetrieveSooner");
            // Finishing early costs 3 gems here; it forges the shield (defence 12 to 13), frees
            // the slot and leaves 10 − 3 = 7 gems.
            Assert.Equal("3", run.Shown(UseRessources + "Confirm/Count"));
            run.Do("press " + UseRessources + "Confirm");
            run.Until(() => GameObject.Find("Canvas/Information(Clone)") != null, "the forged equipment");
            Assert.Equal("Your equipment is forged", run.Shown("Canvas/Information(Clone)/Message"));
            run.Until(() => (int)run.server.Store.Set(userId, "smith").Single()["forgeSlot1"]["slotState"] == 0, "the slot free on the server");
            Assert.Equal(13, (int)ServerEquipment(run, userId, "usershields", 11)["modifier"]["defModifier"]);
            Assert.Equal(7, (int)run.server.Store.Profile(userId)["gems"]);
        }
    }
}
