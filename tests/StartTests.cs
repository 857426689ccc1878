/*
 * Starts the game in three situations and checks the first thing the player sees. With the game's
 * own version it signs in and offers to create or restore an account. With another version it
 * shows the version pop-up. With no server listening it shows a retry pop-up: Yes tries again and
 * No asks the engine to quit.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void SameVersionSignsInAndOffersCreateOrRestore()
    {
        using (var run = new GameRun().Start())
        {
            run.Until(() => run.launcher.newOrRestorePopUp.triggersSet.Contains("Show"), "the sign-in choice");
            Assert.True(GplayManager.instance.authenticated);
            Assert.True(PlayerPrefs.HasKey("Gplay"));
            Assert.Null(PopUpManager.Instance.currentPopUp);
        }
    }

    [Fact]
    public void OtherVersionShowsVersionPopUp()
    {
        // The server reports version 2.0.0, which does not match the game's version, so the
        // sign-in choice never appears.
        using (var run = new GameRun("2.0.0").Start())
        {
            run.Until(() => PopUpManager.Instance.currentPopUp is PopUpVersion, "the version pop-up");
            Assert.Equal("New version", ((PopUpVersion)PopUpManager.Instance.currentPopUp).title.text);
            Assert.Empty(run.launcher.newOrRestorePopUp.triggersSet);
        }
    }

    [Fact]
    public void NoServerShowsRetryPopUpThatAsksAgainOrQuits()
    {
        // A free port has nothing listening on it, so the connection fails with error code 101.
        using (var run = new GameRun().Start("http://127.0.0.1:" + GameServer.Server.FreePort()))
        {
            run.Until(() => PopUpManager.Instance.currentPopUp is PopUpYesNo, "the retry pop-up");
            var first = PopUpManager.Instance.currentPopUp;
            Assert.EndsWith("Error code : 101", first.message.text);

            run.Do("press Canvas/YesNo(Clone)/Buttons/Yes");
            // Yes tries again, and the new failure opens a new pop-up object.
            run.Until(() => PopUpManager.Instance.currentPopUp != first, "a second try");
            Assert.False(EngineLoop.quitRequested);

            run.Do("press Canvas/YesNo(Clone)/Buttons/No");
            Assert.True(EngineLoop.quitRequested);
        }
    }
}
