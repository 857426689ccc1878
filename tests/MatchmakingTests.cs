using System;
using IALogic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Job 6: the search for an opponent, the bot after the time-out, the cards, both ready, the fight.
/// </summary>
public class MatchmakingTests
{
    /// <summary>
    /// A new player spends the ad's energy and reaches the search.
    /// </summary>
    internal static int Search(GameRun run, string email)
    {
        int userId = ArenaTests.NewPlayer(run, email);
        ArenaTests.OpenLobby(run);
        run.Do("press Canvas/Arena/Arena/Start", "press Canvas/EnergyEmpty(Clone)/Pub");
        run.Until(() => SceneManager.GetActiveScene().name == "Phase0", "the search");
        return userId;
    }

    [Fact]
    public void NoOneFoundMeetsTheBotAndBothReadyGoToTheFight()
    {
        using (var run = new GameRun().Start())
        {
            Search(run, "eve@example.com");
            float searched = Time.time;
            run.Until(() => run.Shown("Canvas/Player1/SpiritName") == "Bearu", "the player's card");
            Assert.Equal("eve@example.com", run.Shown("Canvas/Player1/Name"));

            Animator card = Player2Mgr.instance.playerInfo.GetComponent<Animator>();
            run.Until(() => card.triggersSet.Contains("Show"), "the opponent's card");
            Assert.True(Time.time - searched >= Phase0Manager.instance.onlineAITimeOut);
            Assert.Equal("Apprentice", run.Shown("Canvas/Player2/Name"));
            Assert.Equal("Birdy", run.Shown("Canvas/Player2/SpiritName"));
            Assert.Equal("1", run.Shown("Canvas/Player2/Level"));
            Assert.Null(PhotonNetwork.room);

            run.Until(() => GameObject.Find("Canvas/Versus") != null, "both ready");
            run.Until(() => SceneManager.GetActiveScene().name == "SystemFight", "the fight");
            Assert.True(BaseBot.baseInstance != null && BaseBot.baseInstance.Started);
            // The fighters' data, loaded once the fight's scene is awake.
            Assert.Equal("skeleton", FightSystem.instance.skeletonP2.name);
            Assert.NotNull(FightSystem.instance.skeletonP1);
            Assert.Equal(2, Player2Mgr.instance.player2.userSpirit.spiritId);
        }
    }

    [Fact]
    public void BackFromTheSearchGivesTheEnergyBack()
    {
        using (var run = new GameRun().Start())
        {
            int userId = Search(run, "fay@example.com");
            run.Until(() => PhotonNetwork.room != null, "a room waiting for an opponent");
            run.Do("press Canvas/Back");
            run.Until(() => GameObject.Find("Canvas/Arena/Arena/Start") != null, "the arena again");
            run.Until(() => (int)run.server.Store.Profile(userId)["energy"] == 1, "the energy given back");
            Assert.False(PhotonNetwork.connected);
            Assert.Null(Player2Mgr.instance);
        }
    }
}
