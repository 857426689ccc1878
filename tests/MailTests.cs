/*
 * Tests the main menu's mailbox against mail written straight into the server store. Each test
 * saves mail for a new player, opens the mailbox, then claims, opens or deletes rows. It checks
 * the stored emails, the stored profile and the client's message list. Helpers build a mail with
 * an optional serialized attachment and find a row by message and attachment type. Other cases
 * cover mail pushed while the box is open, a reply arriving after the box is left, a refused
 * energy gift, and expired mail being removed.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The main menu's mailbox: mail stored on the server for the player, opened, claimed, deleted.
/// </summary>
public class MailTests
{
    private static JObject Mail(GameRun run, int userId, EmailsS.MessageType type, string text, int days, EmailsS.AttachmentType gift = EmailsS.AttachmentType.None, int count = 0, int attachmentId = 0, string other = null)
    {
        // A negative days value makes the mail already expired. The attachment is stored as a JSON
        // string, or null when the gift type is None.
        var mail = new JObject
        {
            ["type"] = (int)type, ["senderId"] = 0, ["destinationId"] = userId, ["message"] = text, ["subject"] = text,
            ["expiration"] = DateTime.UtcNow.AddDays(days),
            ["attachmentJson"] = gift == EmailsS.AttachmentType.None ? null : JsonConvert.SerializeObject(new EmailsS.Attachment { type = gift, count = count, attachmentId = attachmentId, other = other }),
        };
        // Returns the mail as saved, whose id lets a test find it in the store later.
        return run.server.Store.Save(userId, "emails", mail);
    }

    private static InBoxMessage Row(EmailsS.MessageType type, EmailsS.AttachmentType gift = EmailsS.AttachmentType.None)
    {
        // A row without an attachment matches whatever gift type is passed. Returns null when no
        // row matches, which tests use to show a row is gone.
        return UnityEngine.Object.FindObjectsOfType<InBoxMessage>().FirstOrDefault(r => r.message.type == (int)type && (r.message.attachment == null || r.message.attachment.type == gift));
    }

    private static void OpenMailbox(GameRun run, int rows)
    {
        run.Do("press Canvas/MainMenu/Mail");
        // Waits for the given row count and for every loaded message to have its currentDate set,
        // then runs a few more frames.
        run.Until(() => UnityEngine.Object.FindObjectsOfType<InBoxMessage>().Length == rows && !GameManager.instance.inGameMessages.list.Any(m => m.currentDate == default(DateTime)), "the mail");
        EngineLoop.RunUntil(() => false, 10);
    }

    [Fact]
    public void PlayerClaimsGiftsOpensAndDeletesMail()
    {
        using (var run = new GameRun())
        {
            int userId = FriendsTests.NewPlayer(run, "alice@example.com");
            var profile = run.server.Store.Profile(userId);
            profile["energy"] = 3;
            // Falls back to 0 when the profile has no gems field.
            int gems = (int?)profile["gems"] ?? 0;
            Mail(run, userId, EmailsS.MessageType.FriendGift, "##Inbox:FriendGift##", 2, EmailsS.AttachmentType.Energy, 1);
            Mail(run, userId, EmailsS.MessageType.Gift, "Gems for you", 2, EmailsS.AttachmentType.Gems, 5);
            // The text before the comma is the name that the title below puts in front of the
            // translated key.
            Mail(run, userId, EmailsS.MessageType.InvitationAccepted, "bob,##Friends:FriendAcceptTitle##", 2);
            OpenMailbox(run, 3);
            Assert.Equal("A friend sent you energy", Row(EmailsS.MessageType.FriendGift, EmailsS.AttachmentType.Energy).title.text);
            // Two days of expiry, minus the moments already passed, read as 1d 23h 59min with a
            // trailing space.
            Assert.Equal("1d 23h 59min ", Row(EmailsS.MessageType.FriendGift, EmailsS.AttachmentType.Energy).timeLeftValue.text);

            ((InBoxGift)Row(EmailsS.MessageType.FriendGift, EmailsS.AttachmentType.Energy)).actionButton.onClick.Invoke();
            // A claim deletes the mail on the server, so the stored count falling from 3 to 2
            // marks it done.
            run.Until(() => run.server.Store.Set(userId, "emails").Count == 2, "the energy claimed");
            // The energy attachment of 1 raises the stored energy from 3 to 4.
            Assert.Equal(4, (int)profile["energy"]);
            Assert.Null(Row(EmailsS.MessageType.FriendGift, EmailsS.AttachmentType.Energy));

            ((InBoxGift)Row(EmailsS.MessageType.Gift, EmailsS.AttachmentType.Gems)).actionButton.onClick.Invoke();
            run.Until(() => run.server.Store.Set(userId, "emails").Count == 1, "the gems claimed");
            Assert.Equal(gems + 5, (int)profile["gems"]);

            var accepted = Row(EmailsS.MessageType.InvitationAccepted);
            Assert.Equal("bob accepted your invitation", accepted.title.text);
            run.Do("press Canvas/MainMenu/Mailbox/Messages/Message(Clone)/Open");
            // Opening the message shows the same text in the pop-up.
            Assert.Equal("bob accepted your invitation", ((PopUpInBoxOpened)PopUpManager.Instance.currentPopUp).message.text);
            run.Do("press Canvas/MainMenu/Mailbox/Messages/Message(Clone)/Delete");
            run.Until(() => run.server.Store.Set(userId, "emails").Count == 0, "the mail deleted");
            // Deleting removes the mail from both the server store and the client's list.
            Assert.Empty(GameManager.instance.inGameMessages.list);
        }
    }

    [Fact]
    public void EquipmentGiftsAreGivenAndTheirMailGoes()
    {
        using (var run = new GameRun())
        {
            int userId = FriendsTests.NewPlayer(run, "erin@example.com");
            var weapons = run.server.Store.Set(userId, "userweapons");
            var shields = run.server.Store.Set(userId, "usershields");
            int weaponCount = weapons.Count, shieldCount = shields.Count;
            // attachmentId 2 is the item given; the last argument fills the attachment's other
            // field.
            Mail(run, userId, EmailsS.MessageType.Gift, "A hammer", 2, EmailsS.AttachmentType.Weapon, 1, 2, "Rare");
            Mail(run, userId, EmailsS.MessageType.Gift, "A shield", 2, EmailsS.AttachmentType.Shield, 1, 2, "Common");
            OpenMailbox(run, 2);
            ((InBoxGift)Row(EmailsS.MessageType.Gift, EmailsS.AttachmentType.Weapon)).actionButton.onClick.Invoke();
            ((InBoxGift)Row(EmailsS.MessageType.Gift, EmailsS.AttachmentType.Shield)).actionButton.onClick.Invoke();
            // Both claims are made back to back, before either reply; each must save its own item.
            run.Until(() => weapons.Count == weaponCount + 1 && shields.Count == shieldCount + 1, "the equipment saved");
            run.Until(() => run.server.Store.Set(userId, "emails").Count == 0, "the gifts' mail deleted");
            // The saved equipment carries the attachment's id as its equipmentId.
            Assert.Equal(2, (int)weapons.Last()["equipmentId"]);
            Assert.Equal(2, (int)shields.Last()["equipmentId"]);
        }
    }

    [Fact]
    public void GiftArrivingInTheOpenMailboxShowsOnceAndEachClaimGivesOnce()
    {
        using (var run = new GameRun())
        {
            int userId = FriendsTests.NewPlayer(run, "dave@example.com");
            var profile = run.server.Store.Profile(userId);
            profile["energy"] = 3;
            int gems = (int?)profile["gems"] ?? 0;
            int bob = (int)FriendsTests.AcceptedFriend(run, "bob", userId)["id"];
            var bobHub = new FriendsTests.HubFriend(run, bob);
            Mail(run, userId, EmailsS.MessageType.Gift, "Gems for you", 2, EmailsS.AttachmentType.Gems, 5);
            OpenMailbox(run, 1);

            Mail(run, userId, EmailsS.MessageType.FriendGift, "##Inbox:FriendGift##", 2, EmailsS.AttachmentType.Energy, 1);
            // The friend's hub message is what makes the client reload its mail while the box is
            // open.
            bobHub.Send(run, userId, "EMAIL|" + bob);
            run.Until(() => GameManager.instance.inGameMessages.list.Count == 2, "bob's gift");
            EngineLoop.RunUntil(() => false, 10);
            // The reload leaves two rows, not three, so the mail already shown is not listed
            // twice.
            Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<InBoxMessage>().Length);

            while (UnityEngine.Object.FindObjectsOfType<InBoxMessage>().Length > 0)
            {
                int left = run.server.Store.Set(userId, "emails").Count;
                // Each pass claims whichever gift row is first under that path and waits for the
                // stored count to drop before the next.
                run.Do("press Canvas/MainMenu/Mailbox/Messages/Gift(Clone)/Claim");
                run.Until(() => run.server.Store.Set(userId, "emails").Count < left, "a claim");
                EngineLoop.RunUntil(() => false, 10);
            }
            Assert.Equal(gems + 5, (int)profile["gems"]);
            Assert.Equal(4, (int)profile["energy"]);
            // The header's energy label follows the claim.
            Assert.Equal("4", run.Shown("Canvas/Ressources/Energy"));
        }
    }

    [Fact]
    public void MailboxLeftBeforeItsMailComes()
    {
        using (var run = new GameRun())
        {
            FriendsTests.NewPlayer(run, "erin@example.com");
            var getEmails = run.server.Routes["Emails/GetEmails"];
            bool answered = false;
            // The wrapped route answers half a second late and flags when it has, so the test can
            // leave the mailbox before the mail arrives.
            run.server.Routes["Emails/GetEmails"] = r => { Thread.Sleep(500); var mail = getEmails(r); answered = true; return mail; };
            var log = new StringWriter();
            var console = Console.Out;
            // Console output is captured to catch any logged exception; finally restores it even
            // if a wait fails.
            Console.SetOut(log);
            try
            {
                run.Do("press Canvas/MainMenu/Mail");
                // One step lets the request start before the player moves on to the friends
                // screen.
                EngineLoop.Step();
                run.Do("press Canvas/PortalBar/Friends");
                run.Until(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Friends", "the friends screen");
                run.Until(() => answered, "the mail");
                EngineLoop.RunUntil(() => false, 10);
            }
            finally
            {
                Console.SetOut(console);
            }
            // The late reply must be handled without any exception reaching the log.
            Assert.DoesNotContain("Exception", log.ToString());
        }
    }

    [Fact]
    public void FullEnergyKeepsTheGiftAndExpiredMailGoes()
    {
        using (var run = new GameRun())
        {
            int userId = FriendsTests.NewPlayer(run, "carol@example.com");
            // Energy at its maximum, so the energy gift below cannot be claimed.
            run.server.Store.Profile(userId)["energy"] = EnergyMgr.instance.MaxEnergy;
            var expired = Mail(run, userId, EmailsS.MessageType.AdminMessage, "Old news", -1);
            Mail(run, userId, EmailsS.MessageType.FriendGift, "##Inbox:FriendGift##", 2, EmailsS.AttachmentType.Energy, 1);
            run.Start(newDevice: false);
            run.Until(() => GameManager.instance.inGameMessages.list.Count == 2 && UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Main Menu", "the mail loaded");

            // The mailbox shows the mail loaded with the game; the expired one deletes itself.
            run.Do("press Canvas/MainMenu/Mail");
            // Checked right after the press with no wait: the row comes from mail already loaded
            // at start.
            Assert.NotNull(Row(EmailsS.MessageType.FriendGift, EmailsS.AttachmentType.Energy));
            run.Until(() => run.server.Store.Set(userId, "emails").Count == 1, "the expired mail deleted");
            // The remaining stored mail is the gift, not the expired one.
            Assert.DoesNotContain(run.server.Store.Set(userId, "emails"), m => (int)m["id"] == (int)expired["id"]);
            EngineLoop.RunUntil(() => false, 10);

            var gift = (InBoxGift)Row(EmailsS.MessageType.FriendGift, EmailsS.AttachmentType.Energy);
            gift.actionButton.onClick.Invoke();
            run.Until(() => PopUpManager.Instance.currentPopUp is PopUpInfo, "the refusal");
            Assert.Equal("Your energy is already full", PopUpManager.Instance.currentPopUp.message.text);
            // Thirty frames pass after the refusal, and the gift's mail and row must still be
            // there.
            EngineLoop.RunUntil(() => false, 30);
            Assert.Single(run.server.Store.Set(userId, "emails"));
            Assert.NotNull(Row(EmailsS.MessageType.FriendGift, EmailsS.AttachmentType.Energy));
        }
    }
}
