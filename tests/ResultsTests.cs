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
    internal const string Results = "Canvas/FightOptions/";

    /// <summary>
    /// The fight's results, until the rewards' steps have run and the buttons show.
    /// </summary>
    internal static void ToTheButtons(GameRun run, FightPlayer player)
    {
        player.ToTheResults();
        run.Until(() => GameObject.Find("Canvas/FightOptions").GetComponent<Animator>().triggersSet.Contains("ShowButtons"), "the buttons");
    }

    [Fact]
    public void ArenaWinOverTheBotGivesRankXpAndPoints()
    {
        using (var run = new GameRun().Start())
        {
            var player = new FightPlayer(run, "winner@example.com", null, FightTests.Attacks(5000, 0));
            int userId = GameManager.instance.playerProfil.user.userId;
            ToTheButtons(run, player);
            var profil = run.server.Store.Profile(userId);
            Assert.Equal(16, (int)profil["stats"]["Rank"]);
            Assert.Equal(1, (int)profil["stats"]["Victory"]);
            Assert.Equal(100f, (float)profil["level"]["xp"]);
            Assert.Equal(50, (int)profil["battlePoint"]);
            Assert.Equal("Victory", GameObject.Find(Results + "VictoryP1").GetComponent<UnityEngine.UI.Image>().sprite.name);
            Assert.Equal("16", run.Shown(Results + "Player1/Rank"));
            Assert.Equal("+16", run.Shown(Results + "Player1/RankDelta"));
            Assert.Equal("0", run.Shown(Results + "Player2/Rank"));

            run.Do("press " + Results + "Dojo");
            run.Until(() => GameObject.Find("Canvas/Arena/Arena/Start") != null, "the arena lobby");
        }
    }
}
