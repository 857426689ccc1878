using BehaviorDesigner.Runtime.Tasks;
using IALogic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Job 9: the bot plays the fight through its trees, learns the player's symbols, and the bots
/// met follow the player's level and the dark spirits' event.
/// </summary>
public class BotTests
{
    private static readonly Symbol.SymbolType[] ThreeRocks = { Symbol.SymbolType.Rock, Symbol.SymbolType.Rock, Symbol.SymbolType.Rock };

    [Fact]
    public void BotPlaysTheFightLearnsThePlayersSymbolsAndRemembersThem()
    {
        using (var run = new GameRun().Start())
        {
            int eventFight = 0;
            var player = new FightPlayer(run, "learner@example.com", null, userId => eventFight = PlayerPrefs.GetInt("IAEventFight"));
            Assert.Equal("Apprentice", PhotonGameNetwork.instance.OpponentFighterInfo.user.userName);
            // The player has no jinrai, so neither has the bot: a next jinrai still unset stays so.
            var setJinrai = new SetJinrai { jinrai = new IASymbol(), nextJinrai = new SharedIASymbol() };
            setJinrai.OnStart();
            Assert.Null(setJinrai.nextJinrai.Value);
            player.symbol = n => "Rock";
            // Until it has seen the player's three Rocks followed by a Rock, it plays its first
            // symbol (Rock); then the Paper that beats the Rock it predicts.
            player.Until(() => player.exchange == 5, "the fifth exchange");
            Assert.Equal(Symbol.SymbolType.Rock, player.botPlayed);
            player.Until(() => player.exchange == 6, "the sixth exchange");
            Assert.Equal(Symbol.SymbolType.Paper, player.botPlayed);
            Assert.True(FightTests.Life(run, "LeftLB") <= 1000);

            player.ToTheResults();
            run.Until(() => BaseBot.baseInstance == null, "the bot gone");
            Assert.Equal(eventFight - 1, PlayerPrefs.GetInt("IAEventFight"));

            run.Start(newDevice: false);
            run.Until(() => SceneManager.GetActiveScene().name == "Main Menu", "the next start");
            Assert.Equal(Symbol.SymbolType.Rock, GameManager.instance.fightSymbolSequences.NextPredictedSymbol(ThreeRocks));
        }
    }

    /// <summary>
    /// An unknown profile starts no bot; the bot met follows the player's level; when the event's
    /// count is down, the dark spirit comes, and once beaten the boss comes in its place.
    /// </summary>
    [Fact]
    public void BotsFollowTheLevelAndTheDarkSpiritsEvent()
    {
        using (var run = new GameRun().Start())
        {
            ArenaTests.NewPlayer(run, "hunter@example.com");
            UserNetwork user = GameManager.instance.playerProfil.user;
            Assert.Equal("Apprentice", GameManager.instance.iaDisplayRules.GetIAProfil().name);
            var level = new PlayerLevelMgr();
            while (level.Level < 20)
            {
                level.xp += 100;
            }
            PlayerLevelMgr first = user.level;
            user.level = level;
            Assert.Equal("Master", GameManager.instance.iaDisplayRules.GetIAProfil().name);
            user.level = first;

            ArenaTests.OpenLobby(run);
            run.Do("press Canvas/Arena/Arena/Start", "press Canvas/EnergyEmpty(Clone)/Pub");
            run.Until(() => PhotonNetwork.room != null, "a search");
            BaseBot.baseInstance.StartBot(99);
            Assert.False(BaseBot.baseInstance.Started);
            run.Do("press Canvas/Back");
            run.Until(() => GameObject.Find("Canvas/Arena/Arena/Start") != null, "the arena again");

            PlayerPrefs.SetInt("IAEventFight", 0);
            GameManager.instance.spiritStats.GetFromSpiritId(1).maxAttack = 5000;
            run.Do("press Canvas/Arena/Arena/Start");
            run.Until(() => BaseBot.baseInstance != null && BaseBot.baseInstance.Started, "the event's bot");
            Assert.Equal("DarkBearu", BaseBot.baseInstance.Rule.name);
            var player = new FightPlayer(run);
            player.Meet();
            player.ToTheResults();
            Assert.Equal(1, PlayerPrefs.GetInt("DarkBearu"));
            Assert.InRange(PlayerPrefs.GetInt("IAEventFight"), 4, 8);
            Assert.Equal("BossDragon", GameManager.instance.iaBossDisplayRules.GetIAProfil().name);
        }
    }

    /// <summary>
    /// The bot's reaction succeeds by its chances, less the react timer handicap's score, and
    /// wins a draw that the player did not draw; its jinrai waits for its doki.
    /// </summary>
    [Fact]
    public void BotTasksFollowTheirRules()
    {
        using (var run = new GameRun().Start())
        {
            new FightPlayer(run, "tasks@example.com", new[] { 1 });
            var playerFight = new SymFightStatsNetwork { symbolsFights = new SymbolFightNetwork { fightType = SymbolFightNetwork.FightType.Benefit } };
            Assert.True(React(100, playerFight).fightSuccess);
            Assert.False(React(0, playerFight).fightSuccess);
            playerFight.symbolsFights.fightType = SymbolFightNetwork.FightType.Draw;
            SymbolFightNetwork draw = React(100, playerFight);
            Assert.True(draw.fightSuccess);
            Assert.Equal(0f, draw.successReact);

            FighterManager.instance.Fighters[1].barAnimator.HandicapRaises("ReactTimerHandicap", true, string.Empty, 2);
            for (int i = 0; i < 20; i++)
            {
                Assert.False(React(15, playerFight).fightSuccess);
            }

            var setJinrai = new SetJinrai { jinrai = new IASymbol(), nextJinrai = new IASymbol() };
            setJinrai.OnStart();
            Assert.Equal(Symbol.SymbolType.Rock, setJinrai.nextJinrai.Value.symbol);
            Assert.Equal(Symbol.SymbolType.None, setJinrai.jinrai.Value.symbol);
            FighterManager.instance.Fighters[1].DokiManager.SetCurrentDoki(30);
            setJinrai.OnStart();
            Assert.Equal(Symbol.SymbolType.Rock, setJinrai.jinrai.Value.symbol);
        }
    }

    /// <summary>
    /// The bot's fight against the player's, every chance at chance.
    /// </summary>
    private static SymbolFightNetwork React(float chance, SymFightStatsNetwork playerFight)
    {
        var react = new RandomFightReact
        {
            atkSuccessChance = chance, defSuccessChance = chance, drawSuccessChance = chance,
            actionTime = 3f, minActionTime = 1f, maxActionTime = 2f, launchedJinrai = new IASymbol()
        };
        return react.ReactSymbolAndFight(playerFight).symbolsFights;
    }
}
