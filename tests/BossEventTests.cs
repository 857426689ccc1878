using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Job 12: the boss event's entries, its fight, the continue offer and the recap of the damage.
/// </summary>
public class BossEventTests
{
    private const string Continue = "Canvas/Continue(Clone)/";

    /// <summary>
    /// The boss's participant record of a player on the server (made when he first asks).
    /// </summary>
    private static JObject Participant(GameRun run, int userId)
    {
        var boss = run.server.Store.Set(0, "bosses").Single();
        return run.server.Store.Set((int)boss["id"], "bossparticipants").Single(p => (int)p["userId"] == userId);
    }

    /// <summary>
    /// A new player (setup: his user id in "Main Menu") opens the arena's boss tab.
    /// </summary>
    private static int BossTab(GameRun run, string email, Action<int> setup)
    {
        int userId = ArenaTests.NewPlayer(run, email);
        setup(userId);
        run.Until(() => GameObject.Find("Canvas/ArenaButton") != null, "the arena button");
        run.Do("press Canvas/ArenaButton");
        run.Until(() => GameObject.Find("Canvas/Arena/Initial/BossMode") != null, "the arena menu");
        run.Do("press Canvas/Arena/Initial/BossMode");
        run.Until(() => GameManager.instance.bossEvents.boss.maxLife > 0, "the boss");
        return userId;
    }

    /// <summary>
    /// The boss tab's fight: the lobby, then the search meets the boss.
    /// </summary>
    private static FightPlayer FightTheBoss(GameRun run)
    {
        run.Do("press Canvas/Arena/BossEvent/Fight");
        run.Until(() => GameObject.Find("Canvas/Arena/Arena/Start") != null, "the boss's lobby");
        run.Do("press Canvas/Arena/Arena/Start", "press Canvas/EnergyEmpty(Clone)/Pub");
        var player = new FightPlayer(run);
        player.Meet();
        return player;
    }

    /// <summary>
    /// The boss takes its life from the event; the player's damage is his score, his place among
    /// the participants his rank; no XP or points; the dojo leads back to the boss tab.
    /// </summary>
    [Fact]
    public void BossFightEndsInTheRecapOfDamageAndRank()
    {
        using (var run = new GameRun().Start())
        {
            // Level 21: the boss's pool 3 (levels 21 - 30) picks the bot of step 3.
            int userId = BossTab(run, "boss@example.com", id =>
            {
                FightTests.Attacks(300, 0)(id);
                run.server.Store.Profile(id)["level"]["xp"] = 280000f;
                GameManager.instance.playerProfil.user.level.xp = 280000f;
                // The boss's opening music and the results' music last long enough to outlast the screens.
                foreach (var track in new[] { SoundManager.MusicSound.BossFightStart, SoundManager.MusicSound.WonGame, SoundManager.MusicSound.LostGame })
                {
                    SoundManager.instance.musics.Find(m => m.track == track).clip.length = 300;
                }
            });
            Assert.Equal("Lvl 21 - 30", GameManager.instance.bossEvents.GetBossLevel());
            var player = FightTheBoss(run);
            Assert.Equal(1, (int)Participant(run, userId)["entryCount"]);
            Assert.Equal("Master", PhotonGameNetwork.instance.OpponentFighterInfo.user.userName);
            Assert.Equal("50000 / 50000", run.Shown("Canvas/RightLB/LifePoints"));

            var music = SoundManager.instance.audioGroups[(int)SoundManager.AudioGroup.Music];
            Assert.Equal("BossFightStart", music.clip.name);
            player.ToTheResults();
            float results = Time.time;
            LifeFighter boss = player.Fighter(Player.Player2).LifeFighter;
            int damage = boss.LifeMax - (int)boss.pCurrentLifePoints;
            Assert.True(damage > 0);
            run.Until(() => run.Shown(ResultsTests.Results + "BossInfo/InflictedDamage") == damage.ToSpaceString(), "the damage counted up");
            Assert.Equal(damage, (int)Participant(run, userId)["score"]);
            Assert.Equal("1", run.Shown(ResultsTests.Results + "BossInfo/Rank"));
            Assert.Null(GameObject.Find(ResultsTests.Results + "Revenge"));
            Assert.Null(GameObject.Find(ResultsTests.Results + "AddFriend"));
            run.Until(() => GameObject.Find("Canvas/FightOptions").GetComponent<Animator>().triggersSet.Contains("ShowButtons"), "the buttons");
            Assert.Equal(0, (int?)run.server.Store.Profile(userId)["battlePoint"] ?? 0);
            // The boss's defeat takes no more rank than the player has.
            Assert.Equal(0, (int)run.server.Store.Profile(userId)["stats"]["Rank"]);

            run.Do("press " + ResultsTests.Results + "Dojo");
            run.Until(() => GameObject.Find("Canvas/Arena/BossEvent/Fight") != null, "the boss tab");

            // Once the fight's and the results' music would have ended, the arena's music goes on.
            run.Until(() => music.clip.name == "PhasePre0", "the arena's music");
            Assert.True(Time.time < results + 300);
            EngineLoop.RunUntil(() => Time.time > results + 302, 20000);
            Assert.Equal("PhasePre0", music.clip.name);
        }
    }

    /// <summary>
    /// Three entries a day: with none left, one is bought for 2 gems; a day after the last one,
    /// there are three again.
    /// </summary>
    [Fact]
    public void EntriesAreBoughtWithGemsAndComeBackADayLater()
    {
        using (var run = new GameRun().Start())
        {
            int userId = BossTab(run, "entries@example.com", id =>
            {
                run.server.Store.Profile(id)["gems"] = 5;
                GameManager.instance.playerProfil.user.gems = 5;
                run.server.Store.Set(0, "bosses").Add(new JObject { ["id"] = 900, ["maxLife"] = 50000 });
                run.server.Store.Set(900, "bossparticipants").Add(new JObject { ["userId"] = id, ["score"] = 0, ["entryCount"] = 3, ["lastEntry"] = DateTime.UtcNow.AddHours(-1) });
            });
            run.Do("press Canvas/Arena/BossEvent/Fight");
            Assert.Equal("2", run.Shown("Canvas/UseRessources(Clone)/Confirm/Count"));
            run.Do("press Canvas/UseRessources(Clone)/Confirm");
            run.Until(() => GameObject.Find("Canvas/Arena/Arena/Start") != null && GameObject.Find("Canvas/UseRessources(Clone)") == null, "the boss's lobby");
            Assert.Equal(3, (int)run.server.Store.Profile(userId)["gems"]);
            Assert.Equal(2, (int)Participant(run, userId)["entryCount"]);

            Participant(run, userId)["entryCount"] = 3;
            Participant(run, userId)["lastEntry"] = DateTime.UtcNow.AddHours(-25);
            run.Do("press Canvas/Arena/Arena/Back", "press Canvas/Arena/Initial/BossMode");
            run.Until(() => GameManager.instance.bossEvents.GetEntry() == 3, "the day's entries");
            run.Do("press Canvas/Arena/BossEvent/Fight");
            Assert.Null(GameObject.Find("Canvas/UseRessources(Clone)"));
            Assert.NotNull(GameObject.Find("Canvas/Arena/Arena/Start"));
        }
    }

    /// <summary>
    /// A player not yet among the boss's participants has his three entries; the boss's life bar
    /// shows a slice for each full 10000 past the main bar's: 45000 is four and a half, 40000
    /// three and a full bar.
    /// </summary>
    [Fact]
    public void NewParticipantFightsAndTheBossLifeShowsInSlices()
    {
        using (var run = new GameRun().Start())
        {
            BossTab(run, "slices@example.com", id =>
            {
                FightTests.Attacks(6667, 0)(id);
                run.server.Store.Set(0, "bosses").Add(new JObject { ["id"] = 900, ["maxLife"] = 45000 });
                var getBoss = run.server.Routes["Boss/GetBoss"];
                run.server.Routes["Boss/GetBoss"] = r => { var boss = (JObject)getBoss(r); boss["participants"] = new JArray(); return boss; };
            });
            var player = FightTheBoss(run);
            Assert.Equal("45000 / 45000", run.Shown("Canvas/RightLB/LifePoints"));
            Assert.Equal(4, LitSlices());
            Assert.Equal(0.5f, GameObject.Find("Canvas/RightLB/Life").GetComponent<UnityEngine.UI.Image>().fillAmount, 3);
            player.Until(() => FightTests.Life(run, "RightLB") < 45000, "a hit");
            Assert.Equal("40000 / 45000", run.Shown("Canvas/RightLB/LifePoints"));
            Assert.Equal(3, LitSlices());
            Assert.Equal(1f, GameObject.Find("Canvas/RightLB/Life").GetComponent<UnityEngine.UI.Image>().fillAmount, 3);
        }
    }

    private static int LitSlices()
    {
        return GameObject.Find("Canvas/RightLB/Slices").GetComponentsInChildren<LifeBarSlice>(true).Count(s => s.GetComponent<UnityEngine.UI.Image>().enabled);
    }

    /// <summary>
    /// A player whom the boss knocks out at its first hit, and who never reacts.
    /// </summary>
    private static Action<int> Knocked(GameRun run, int energy, int gems, Action<int> more = null)
    {
        return userId =>
        {
            FightTests.Attacks(0, 0)(userId);
            GameManager.instance.spiritStats.GetEventSpirit().maxAttack = 100000;
            run.server.Store.Profile(userId)["energy"] = energy;
            GameManager.instance.playerProfil.user.energy = energy;
            run.server.Store.Profile(userId)["gems"] = gems;
            GameManager.instance.playerProfil.user.gems = gems;
            if (more != null)
            {
                more(userId);
            }
        };
    }

    /// <summary>
    /// The next K.O.'s continue offer, once the boss's figures have come.
    /// </summary>
    private static void Offered(GameRun run, FightPlayer player)
    {
        player.Until(() => GameObject.Find(Continue + "Entry") != null && run.Shown(Continue + "Entry") != "", "the continue offer");
    }

    /// <summary>
    /// Knocked out with entries left, the player continues for an energy (an entry used, back at
    /// full life); refused, the fight ends in the recap.
    /// </summary>
    [Fact]
    public void ContinueForEnergyThenCancel()
    {
        using (var run = new GameRun().Start())
        {
            int userId = BossTab(run, "energy@example.com", Knocked(run, 3, 0));
            var player = FightTheBoss(run);
            player.react = (n, fight) => null;
            Offered(run, player);
            Assert.Equal(0, player.Fighter(Player.Player1).LifeFighter.pCurrentLifePoints);
            Assert.Equal("2 / 3", run.Shown(Continue + "Entry"));
            Assert.Equal("Lvl 1 - 10", run.Shown(Continue + "Boss/Level"));
            Assert.Equal("1", run.Shown(Continue + "Rank"));
            Assert.Equal("1", run.Shown(Continue + "Confirm/Count"));
            Assert.Equal("Energy", GameObject.Find(Continue + "Confirm/Currency").GetComponent<UnityEngine.UI.Image>().sprite.name.Split('/').Last());
            run.Do("press " + Continue + "Confirm");
            LifeFighter life = player.Fighter(Player.Player1).LifeFighter;
            player.Until(() => life.pCurrentLifePoints == life.LifeMax, "the player back on his feet");
            Assert.Equal(1, (int)run.server.Store.Profile(userId)["energy"]);
            Assert.Equal(2, (int)Participant(run, userId)["entryCount"]);

            player.Until(() => GameObject.Find("Canvas/Continue(Clone)") == null, "the offer closed");
            Offered(run, player);
            Assert.Equal("1 / 3", run.Shown(Continue + "Entry"));
            run.Do("press " + Continue + "Close");
            player.ToTheResults();
            Assert.False(FighterManager.instance.IsP1Winner);
            run.Until(() => GameObject.Find("Canvas/FightOptions").GetComponent<Animator>().triggersSet.Contains("ShowBossRecap"), "the recap");
        }
    }

    /// <summary>
    /// With no entry left, a continue costs 2 gems; when the boss's figures can't be had, the game
    /// goes back to the main menu.
    /// </summary>
    [Fact]
    public void ContinueForGemsThenTheServerFails()
    {
        using (var run = new GameRun().Start())
        {
            int userId = BossTab(run, "gems@example.com", Knocked(run, 1, 4, id =>
            {
                run.server.Store.Set(0, "bosses").Add(new JObject { ["id"] = 900, ["maxLife"] = 50000 });
                run.server.Store.Set(900, "bossparticipants").Add(new JObject { ["userId"] = id, ["score"] = 0, ["entryCount"] = 2, ["lastEntry"] = DateTime.UtcNow.AddHours(-1) });
            }));
            var player = FightTheBoss(run);
            player.react = (n, fight) => null;
            Offered(run, player);
            Assert.Equal("0 / 3", run.Shown(Continue + "Entry"));
            Assert.Equal("2", run.Shown(Continue + "Confirm/Count"));
            run.Do("press " + Continue + "Confirm");
            LifeFighter life = player.Fighter(Player.Player1).LifeFighter;
            player.Until(() => life.pCurrentLifePoints == life.LifeMax, "the player back on his feet");
            Assert.Equal(2, (int)run.server.Store.Profile(userId)["gems"]);

            run.server.Routes.Remove("Boss/GetBoss");
            player.Until(() => GameObject.Find("Canvas/Continue(Clone)") == null, "the offer closed");
            run.Until(() => SceneManager.GetActiveScene().name == "Main Menu" && GameObject.Find("Canvas/Information(Clone)") != null, "the main menu");
            Assert.Equal("Please try again later", run.Shown("Canvas/Information(Clone)/Message"));
        }
    }
}
