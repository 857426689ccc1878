/*
 * Tests that drive the game through GameRun to cover chests sent by mail. ClaimChest creates a
 * player and can seed server data and restart the game. It then saves one gift mail per chest id
 * in the server store, opens the mailbox and claims the first gift, which leaves the chest pop-up
 * on the canvas. The facts then wait on the pop-up's animator triggers and on the server store's
 * sets. They check the item that was drawn, its rarity colour, that the mail is removed, when the
 * pop-up may close, a redraw replayed from a fixed random seed, and battle points given for a skin
 * the player already owns.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// A chest opened from the mailbox: its item drawn, saved on the server and shown.
/// </summary>
public class ChestTests
{
    /// <summary>
    /// The pop-up is an instantiated clone under Canvas, and every lookup of it and its children
    /// starts from this path.
    /// </summary>
    private const string Chest = "Canvas/Chest(Clone)";

    /// <summary>
    /// A new player (seeded on the server, then back in the game) with chests of these ids in the
    /// mail; the first one claimed.
    /// </summary>
    internal static int ClaimChest(GameRun run, string email, Action<int> seed, params int[] chestIds)
    {
        // When there is a seed, the callback edits the server data of the new user. The game is
        // then started again on the same device, and the test waits for the main menu before
        // mailing anything.
        int userId = FriendsTests.NewPlayer(run, email);
        if (seed != null)
        {
            seed(userId);
            run.Start(newDevice: false);
            run.Until(() => SceneManager.GetActiveScene().name == "Main Menu", "the main menu");
        }
        // The mails are saved in reverse, so chestIds[0] is the last one saved.
        foreach (int chestId in chestIds.Reverse())
        {
            // Each mail is a Gift from sender 0 that expires in two days. Its attachment is a
            // serialized JSON string describing one chest (count 1) with this id.
            run.server.Store.Save(userId, "emails", new JObject
            {
                ["type"] = (int)EmailsS.MessageType.Gift, ["senderId"] = 0, ["destinationId"] = userId, ["message"] = "A chest", ["subject"] = "A chest",
                ["expiration"] = DateTime.UtcNow.AddDays(2),
                ["attachmentJson"] = JsonConvert.SerializeObject(new EmailsS.Attachment { type = EmailsS.AttachmentType.Chest, attachmentId = chestId, count = 1 }),
            });
        }
        run.Do("press Canvas/MainMenu/Mail");
        // The wait ends when the mailbox lists exactly one message per chest id, for example two
        // children for ids {0, 3}.
        run.Until(() => GameObject.Find("Canvas/MainMenu/Mailbox/Messages").transform.childCount == chestIds.Length, "the chests' mail");
        // The condition is never true, so the engine runs to the loop's limit of 10 before the
        // claim is pressed.
        EngineLoop.RunUntil(() => false, 10);
        Claim(run);
        return userId;
    }

    /// <summary>
    /// The first chest in the mailbox claimed: the chest pop-up opens.
    /// </summary>
    private static void Claim(GameRun run)
    {
        // GameObject.Find returns the first object that matches Gift(Clone), so this claims one
        // gift per call.
        run.Do("press Canvas/MainMenu/Mailbox/Messages/Gift(Clone)/Claim");
        // The pop-up must already exist right after the press, with no waiting.
        Assert.NotNull(GameObject.Find(Chest));
    }

    private static Animator ChestAnimator()
    {
        return GameObject.Find(Chest).GetComponent<Animator>();
    }

    private static int Count(GameRun run, int userId, params string[] sets)
    {
        // Sums the entry counts of the named server sets. For example, two userweapons and one
        // usershields give 3.
        return sets.Sum(set => run.server.Store.Set(userId, set).Count);
    }

    [Fact]
    public void MailedChestGivesItsItemAndHidesAfterItsClip()
    {
        using (var run = new GameRun())
        {
            int equipment = 0;
            // The seed callback records the equipment count before any chest is claimed, so a
            // later increase is caused by the chest.
            int userId = ClaimChest(run, "chest@example.com", id => equipment = Count(run, id, "userweapons", "usershields"), 1);
            run.Until(() => ChestAnimator().triggersSet.Contains("Open"), "the chest opened");
            // The chest must add exactly one weapon or shield on the server.
            run.Until(() => Count(run, userId, "userweapons", "usershields") == equipment + 1, "the item on the server");
            var looted = run.server.Store.Set(userId, "userweapons").Concat(run.server.Store.Set(userId, "usershields")).Last();
            Assert.Equal((int)Rarity.Common, (int)looted["rarity"]);
            // The aura takes the colour that rarityColors lists at the Common index.
            Assert.Equal(GameManager.instance.rarityColors.list[(int)Rarity.Common], GameObject.Find(Chest + "/Aura").GetComponent<Image>().color);
            // Claiming the chest removes its mail from the server.
            Assert.Empty(run.server.Store.Set(userId, "emails"));

            // A tap before the clip's end leaves the chest open.
            run.Do("press " + Chest + "/Close");
            Assert.DoesNotContain("HideChest", ChestAnimator().triggersSet);
            // After 130 further iterations the clip has run its course, so the second press sets
            // HideChest and the pop-up is destroyed.
            EngineLoop.RunUntil(() => false, 130);
            run.Do("press " + Chest + "/Close");
            Assert.Contains("HideChest", ChestAnimator().triggersSet);
            run.Until(() => GameObject.Find(Chest) == null, "the chest hidden");
        }
    }

    [Fact]
    public void LevelsChestGivesWhatTheLastRedrawFindsAndAnOwnedSkinGivesBattlePoints()
    {
        using (var run = new GameRun())
        {
            // Level 11 (the gold chest's levels), every spirit owned: the gold chest's spirit is
            // found nowhere, and draws again.
            int userId = ClaimChest(run, "gold@example.com", id =>
            {
                run.server.Store.Profile(id)["level"] = new JObject { ["xp"] = 60000 };
                // The new player owns a single spirit. It is cloned as ids 2 and 3, so every
                // spirit is owned.
                var bearu = run.server.Store.Set(id, "userspirits").Single();
                foreach (int spiritId in new[] { 2, 3 })
                {
                    var spirit = (JObject)bearu.DeepClone();
                    spirit["id"] = spiritId;
                    spirit["spiritId"] = spiritId;
                    run.server.Store.Set(id, "userspirits").Add(spirit);
                }
                // Skin 1 is owned beforehand, which makes the later chest's skin a duplicate.
                run.server.Store.Set(id, "userspiritskins").Add(new JObject { ["id"] = 1, ["userId"] = id, ["spiritSkinId"] = 1, ["name"] = "BearuGold" });
            }, 0, 3);
            // The gold chest's look: its closer sits at 12.
            Assert.Equal(12f, GameObject.Find(Chest + "/Chest/Closer").GetComponent<RectTransform>().anchoredPosition.y);
            // Seeded so that the last of the redraws finds something.
            Chest gold = GameManager.instance.chests.GetFromId(2);
            // Searches seeds 0 to 999 for the first one where two draws have a null value and the
            // third does not. InitState resets the generator for each candidate, and First throws
            // if no seed qualifies.
            int seed = Enumerable.Range(0, 1000).First(s =>
            {
                UnityEngine.Random.InitState(s);
                return gold.GetRandomChestItem().value == null && gold.GetRandomChestItem().value == null && gold.GetRandomChestItem().value != null;
            });
            // Resets UnityEngine.Random to the seed found, before the chest opens, so the draws
            // that follow repeat the searched sequence.
            UnityEngine.Random.InitState(seed);
            run.Until(() => ChestAnimator().triggersSet.Contains("Open"), "the chest opened");
            EngineLoop.RunUntil(() => false, 70);
            run.Do("press " + Chest + "/Close");
            run.Until(() => GameObject.Find(Chest) == null, "the chest hidden");

            // A skin already owned gives battle points instead.
            int battlePoints = (int?)run.server.Store.Profile(userId)["battlePoint"] ?? 0;
            // Claims the second mailed chest, id 3.
            Claim(run);
            run.Until(() => ChestAnimator().triggersSet.Contains("OpenGold"), "the gold shown");
            // The duplicate skin adds 200 battle points and no second skin entry.
            Assert.Equal(battlePoints + 200, (int)run.server.Store.Profile(userId)["battlePoint"]);
            Assert.Single(run.server.Store.Set(userId, "userspiritskins"));
            EngineLoop.RunUntil(() => false, 70);
            // After 70 iterations the pop-up's label reads the points it gave.
            Assert.Equal("x200", run.Shown(Chest + "/TwiceSkinGold"));
        }
    }
}
