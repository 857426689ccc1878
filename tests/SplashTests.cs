/*
 * Checks a first sign-up on the splash screen. The splash manager is built by hand on managers
 * that point at the test server. The test waits for the nickname form, types a name too short and
 * then a valid one, and checks that the name reaches both the game and the server. It also checks
 * that exactly one profile is created, and only after OK is pressed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SplashTests
{
    [Fact]
    public void NicknameSignUpReachesMainMenu()
    {
        using (var run = new GameRun())
        {
            run.Fresh();
            var canvas = FirstScene.Managers(run.server.Url);
            var root = new GameObject("SplashScreenMgr");
            // The object stays inactive while its fields are wired, so the component's start-up
            // code sees them all set.
            root.SetActive(false);
            var splash = root.AddComponent<SplashScreenMgr>();
            splash.connectionAnimator = FirstScene.Child(canvas, "Connection").AddComponent<Animator>();
            splash.message = FirstScene.Child(canvas, "Message").AddComponent<Text>();
            splash.pseudoTxt = FirstScene.Child(splash.connectionAnimator.gameObject, "Nickname").AddComponent<InputField>();
            // Each edit re-checks the nickname, which turns the OK button on or off.
            splash.pseudoTxt.onValueChanged.AddListener(text => splash.CheckNickName());
            splash.okBtn = FirstScene.Button(splash.connectionAnimator.gameObject, "OK", splash.InitFirstConnection);
            splash.progressBar = FirstScene.ProgressBar(canvas);
            root.SetActive(true);
            GplayManager.instance.InitGplay(false, true);
            EngineLoop.Step();

            splash.CheckFirstConnection();
            run.Until(() => splash.connectionAnimator.triggersSet.Contains("Show"), "the nickname form");
            // No profile is made on the server before the player gives his nickname.
            Assert.Empty(run.server.Store.Profiles);
            run.Do("type Canvas/Connection/Nickname Zo");
            // "Zo" keeps OK off, while "Zoe" is accepted.
            Assert.False(splash.okBtn.interactable);
            run.Do("type Canvas/Connection/Nickname Zoe", "press Canvas/Connection/OK");
            run.Until(() => SceneManager.GetActiveScene().name == "Main Menu", "the main menu");
            Assert.Equal("Zoe", GameManager.instance.playerProfil.user.userName);
            Assert.Equal("Zoe", (string)run.server.Store.Profile(GameManager.instance.playerProfil.user.userId)["name"]);
            Assert.Contains("Hide", splash.connectionAnimator.triggersSet);
            Assert.Single(run.server.Store.Profiles);
        }
    }
}
