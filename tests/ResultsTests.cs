/*
 * Plays arena fights against the bot in fresh game runs and checks what the results screen and the
 * server's stored profile hold afterwards: rank, victories and defeats, XP, energy, battle points,
 * mailed rewards and where the exit buttons lead. Each test gives FightPlayer a setup action that
 * rigs the fight and the profile before it starts. It then waits in ToTheButtons until the results
 * have finished their reward steps, and only then reads values and presses buttons.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Job 11: the results after a fight, its rewards and the buttons that leave it.
/// </summary>
public class ResultsTests
{
    /// <summary>
    /// Ends in a slash so that child names can be appended directly, as in Results +
    /// "Rewards/Level".
    /// </summary>
    internal const string Results = "Canvas/FightOptions/";

    /// <summary>
    /// The fight's results, until the rewards' steps have run and the buttons show.
    /// </summary>
    internal static void ToTheButtons(GameRun run, FightPlayer player)
    {
        player.ToTheResults();
        // Waits for the animator's ShowButtons trigger rather than for the buttons themselves,
        // because the rewards are only complete once that trigger has been set.
        run.Until(() => GameObject.Find("Canvas/FightOptions").GetComponent<Animator>().triggersSet.Contains("ShowButtons"), "the buttons");
    }

    [Fact]
    public void ArenaWinOverTheBotGivesRankXpAndPoints()
    {
        using (var run = new GameRun().Start())
        {
            // 100 XP short of level 2: the win's XP levels up, which gives an energy.
            var player = new FightPlayer(run, "winner@example.com", null, userId =>
            {
                // Attacks(5000, 0) rigs a win; the other tests use (0, 5000) for a loss and (0, 0)
                // for a draw.
                FightTests.Attacks(5000, 0)(userId);
                // The XP is set both in the server's store and in the client's profile so that the
                // two agree; the win's 100 XP then takes 2400 to 2500, which is checked below.
                run.server.Store.Profile(userId)["level"]["xp"] = 2400f;
                GameManager.instance.playerProfil.user.level.xp = 2400f;
            });
            int userId = GameManager.instance.playerProfil.user.userId;
            ToTheButtons(run, player);
            var profil = run.server.Store.Profile(userId);
            // A win against the bot is worth 16 rank; the draw below is worth 8.
            Assert.Equal(16, (int)profil["stats"]["Rank"]);
            Assert.Equal(1, (int)profil["stats"]["Victory"]);
            Assert.Equal(2500f, (float)profil["level"]["xp"]);
            Assert.Equal("Lv. 2", run.Shown(Results + "Rewards/Level"));
            Assert.Equal(1, (int)profil["energy"]);
            Assert.Equal(50, (int)profil["battlePoint"]);
            Assert.Equal("Victory", GameObject.Find(Results + "VictoryP1").GetComponent<UnityEngine.UI.Image>().sprite.name);
            Assert.Equal("16", run.Shown(Results + "Player1/Rank"));
            Assert.Equal("+16", run.Shown(Results + "Player1/RankDelta"));
            // The second row is the bot, which shows a rank of 0.
            Assert.Equal("0", run.Shown(Results + "Player2/Rank"));

            // Dojo leads back to the arena lobby, which is recognised by its Start button.
            run.Do("press " + Results + "Dojo");
            run.Until(() => GameObject.Find("Canvas/Arena/Arena/Start") != null, "the arena lobby");
        }
    }

    /// <summary>
    /// The bot's special reward: a chest mailed to oneself.
    /// </summary>
    private static Action<int> ChestReward(Action<int> setup)
    {
        // Runs the caller's setup first, then sets the chest on the bot profile with id 1 in the
        // loaded BTProfils asset.
        return userId =>
        {
            setup(userId);
            Resources.Load<BTProfils>("Bots/Profils").GetFromId(1).specialReward = new EmailsS.Attachment { type = EmailsS.AttachmentType.Chest, attachmentId = 1, count = 1 };
        };
    }

    private static int Sprite(string path)
    {
        // Returns 1 when the image at the path shows the "Victory" sprite and 0 otherwise, so that
        // sums can count the winners.
        return GameObject.Find(Results + path).GetComponent<UnityEngine.UI.Image>().sprite.name == "Victory" ? 1 : 0;
    }

    /// <summary>
    /// A win mails the bot's special reward; a loss gives none, the smaller gains and a rank that
    /// stays at 0; a draw gives half the rank gain and no victory or defeat.
    /// </summary>
    [Fact]
    public void SpecialRewardOnAWinLossAndDrawGains()
    {
        using (var run = new GameRun().Start())
        {
            var player = new FightPlayer(run, "chest@example.com", null, ChestReward(FightTests.Attacks(5000, 0)));
            int userId = GameManager.instance.playerProfil.user.userId;
            ToTheButtons(run, player);
            var mail = run.server.Store.Set(userId, "emails").Single();
            Assert.Equal(userId, (int)mail["senderId"]);
            Assert.Equal((int)EmailsS.AttachmentType.Chest, (int)mail["attachment"]["type"]);
            Assert.Equal("x1", GameManager.instance.inGameMessages != null ? GameObject.Find(Results + "Rewards/Holders").transform.Find("SpecialReward/Count").GetComponent<UnityEngine.UI.Text>().text : null);
        }
        using (var run = new GameRun().Start())
        {
            var player = new FightPlayer(run, "loser@example.com", null, ChestReward(FightTests.Attacks(0, 5000)));
            player.react = (n, fight) => null;
            int userId = GameManager.instance.playerProfil.user.userId;
            ToTheButtons(run, player);
            Assert.False(FighterManager.instance.IsP1Winner);
            var profil = run.server.Store.Profile(userId);
            Assert.Equal(0, (int)profil["stats"]["Rank"]);
            Assert.Equal(1, (int)profil["stats"]["Defeat"]);
            Assert.Equal(30f, (float)profil["level"]["xp"]);
            Assert.Equal(10, (int)profil["battlePoint"]);
            // This holds only when P1 shows 0 and P2 shows 1, that is, when the opponent alone is
            // marked as the winner.
            Assert.Equal(0, Sprite("VictoryP1") + 1 - Sprite("VictoryP2"));
            Assert.Empty(run.server.Store.Set(userId, "emails"));
        }
        using (var run = new GameRun().Start())
        {
            var player = new FightPlayer(run, "draw@example.com", null, FightTests.Attacks(0, 0));
            int userId = GameManager.instance.playerProfil.user.userId;
            ToTheButtons(run, player);
            var profil = run.server.Store.Profile(userId);
            Assert.Equal(8, (int)profil["stats"]["Rank"]);
            // A draw counts as neither a victory nor a defeat, so the two counters must sum to 0.
            Assert.Equal(0, (int)profil["stats"]["Victory"] + (int)profil["stats"]["Defeat"]);
            // In a draw both sides show the Victory sprite.
            Assert.Equal(2, Sprite("VictoryP1") + Sprite("VictoryP2"));
        }
    }

    /// <summary>
    /// With energy, revenge asks the opponent; the bot, gone with the fight, never answers, so the
    /// wait ends in a refusal: revenge goes off. Home leads to the main menu.
    /// </summary>
    [Fact]
    public void TheBotDeclinesARevenge()
    {
        using (var run = new GameRun().Start())
        {
            var player = new FightPlayer(run, "revenge@example.com", null, userId =>
            {
                FightTests.Attacks(5000, 0)(userId);
                // Energy is set to 3 on both the server and the client; revenge only asks the
                // opponent when the player has energy.
                run.server.Store.Profile(userId)["energy"] = 3;
                GameManager.instance.playerProfil.user.energy = 3;
            });
            ToTheButtons(run, player);
            run.Do("press " + Results + "Revenge");
            // The load bar is checked straight after the press, while the revenge request is still
            // waiting for an answer.
            Assert.NotNull(GameObject.Find("Canvas/LoadBar(Clone)"));
            run.Until(() => GameObject.Find("Canvas/Information(Clone)") != null, "the answer");
            Assert.Null(GameObject.Find("Canvas/LoadBar(Clone)"));
            Assert.Equal("Your opponent declined the revenge", run.Shown("Canvas/Information(Clone)/Message"));
            Assert.False(GameObject.Find(Results + "Revenge").GetComponent<UnityEngine.UI.Button>().interactable);

            run.Do("press " + Results + "Home");
            run.Until(() => SceneManager.GetActiveScene().name == "Main Menu" && GameObject.Find("Canvas/ArenaButton") != null, "the main menu");
        }
    }

    /// <summary>
    /// An ad after a fight gives 70 battle points times the multiplier, which goes up with each
    /// ad and falls back to 1 once maxDelay has passed without one.
    /// </summary>
    [Fact]
    public void AdsMultiplyTheirBattlePoints()
    {
        using (var run = new GameRun().Start())
        {
            var player = new FightPlayer(run, "ads@example.com", null, FightTests.Attacks(5000, 0));
            int userId = GameManager.instance.playerProfil.user.userId;
            // The multiplier is 1, then 2, then back to 1 after the long wait in the third round.
            int[] gains = { 70, 140, 70 };
            int points = 0;
            for (int i = 0; i < gains.Length; i++)
            {
                ToTheButtons(run, player);
                if (i == 2)
                {
                    // Advances game time by 240 seconds with no ad, a gap the test expects to
                    // exceed maxDelay. The outer loop repeats in case RunUntil returns before the
                    // end time.
                    for (float end = Time.time + 240f; Time.time < end; )
                    {
                        EngineLoop.RunUntil(() => Time.time >= end);
                    }
                }
                run.Do("press " + Results + "Rewards/Minou");
                // Each win also pays 50, so the running totals are 120, 310 and then 430.
                points += 50 + gains[i];
                run.Until(() => (int)run.server.Store.Profile(userId)["battlePoint"] == points, "the ad's points");
                // Each results screen allows only one ad.
                Assert.False(GameObject.Find(Results + "Rewards/Minou").GetComponent<UnityEngine.UI.Button>().interactable);
                // The last round ends the test, so only the first two rounds start another fight.
                if (i < 2)
                {
                    run.Do("press " + Results + "Dojo");
                    run.Until(() => GameObject.Find("Canvas/Arena/Arena/Start") != null, "the arena lobby");
                    // Starting a fight opens the empty-energy dialog, and its Pub button pays for
                    // the search with an ad.
                    run.Do("press Canvas/Arena/Arena/Start", "press Canvas/EnergyEmpty(Clone)/Pub");
                    player = new FightPlayer(run);
                    player.Meet();
                }
            }
        }
    }
}
