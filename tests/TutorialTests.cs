using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Job 23: the tutorials that menu changes start (Resources/Data/tutorialTriggers.json).
/// </summary>
public class TutorialTests
{
    private static TutorialTrigger Trigger(string name)
    {
        return GameManager.instance.tutorialTriggers.GetFromName(name);
    }

    private static int Running(string name)
    {
        return Object.FindObjectsOfType<TutorialObject>().Count(t => t.name == name + "(Clone)");
    }

    [Fact]
    public void LevelFiveStartsTheSpiritsTutorialThatTheSpiritClickFinishesForGood()
    {
        using (var run = new GameRun().Start())
        {
            // A new player (level 1) fails the Level term: no tutorial.
            MainMenuTests.NewPlayer(run, "tuto@example.com");
            int userId = GameManager.instance.playerProfil.user.userId;
            Assert.False(TutorialManager.IsPresent);
            Assert.False(Trigger("Spirits").current);
            Assert.False(TutorialAsker.IsTutorialFinish(Trigger("Spirits").id));

            // At level 5 the first menu change starts it; Forge waits for it to be finished.
            run.server.Store.Profile(userId)["level"] = new JObject { ["xp"] = 10000 };
            run.Start(newDevice: false);
            MainMenuTests.InMainMenu(run);
            Assert.True(Trigger("Spirits").current);
            Assert.Equal(1, Running("Spirits"));
            Assert.Equal(0, Running("Forge"));
            Assert.Equal("Level 5: new spirits await you. Open the spirits' tower and pick your spirit.", run.Shown("Spirits(Clone)/Speech"));

            // A current tutorial is not started again by the next change.
            run.Do("press Canvas/Header/Profile");
            MainMenuTests.Menu(run, MenuHolder.Menus.UserProfile);
            Assert.Equal(1, Running("Spirits"));

            // Its object goes with the scene; the spirits' screen starts it again, its click ends it.
            run.Do("press Canvas/PortalBar/Spirits");
            run.Until(() => SceneManager.GetActiveScene().name == "SpiritSelector" && GameObject.Find("Canvas/Tower/List/Grid/Bearu") != null, "the spirits");
            Assert.Equal(1, Running("Spirits"));
            run.Do("press Canvas/Tower/List/Grid/Bearu");
            Assert.True(Trigger("Spirits").Finished);
            Assert.True(TutorialAsker.IsTutorialFinish(Trigger("Spirits").id));
            run.Until(() => run.server.Store.Profile(userId)["doneTutorials"]?.ToObject<int[]>().SequenceEqual(new[] { 1 }) == true, "the tutorial done on the server");
            run.Until(() => Running("Spirits") == 0, "the tutorial gone");

            // The next change skips it and starts the one that waited for it.
            run.Do("press Canvas/Tower/Details/Back", "press Canvas/Tower/List/Back");
            run.Until(() => Running("Forge") == 1, "the forge tutorial");
            Assert.Equal(0, Running("Spirits"));

            // A new start keeps it finished.
            run.Start(newDevice: false);
            MainMenuTests.InMainMenu(run);
            Assert.True(Trigger("Spirits").Finished);
            Assert.Equal(0, Running("Spirits"));
            Assert.Equal(1, Running("Forge"));
        }
    }
}
