/*
 * Drives the game through GameRun to check the profile screen, logout, the news panel and the
 * music, each test starting from a new player made by MainMenuTests.NewPlayer. Tests change the
 * test server's store (profile fields, the news set) and then restart with newDevice: false, so
 * the client loads the changed data on the same device. Labels are read with run.Shown, sprites
 * and components through GameObject.Find, and waits go through run.Until or EngineLoop.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Job 4: the profile screen, its language and logout; the news; music per scene and menu.
/// </summary>
public class ProfileTests
{
    private const string Profile = "Canvas/UserProfile/";

    /// <summary>
    /// Opens the profile from the header and waits for its menu state; the never-true condition
    /// keeps the loop going for the whole 100 given, so the counting stats have settled before any
    /// test reads them.
    /// </summary>
    private static void OpenProfile(GameRun run)
    {
        run.Do("press Canvas/Header/Profile");
        MainMenuTests.Menu(run, MenuHolder.Menus.UserProfile);
        // The stats count up for three seconds.
        EngineLoop.RunUntil(() => false, 100);
    }

    /// <summary>
    /// Reads the Image at a full scene path; GameObject.Find skips inactive objects, so the object
    /// must be active when called.
    /// </summary>
    private static Image Image(string path)
    {
        return GameObject.Find(path).GetComponent<Image>();
    }

    [Fact]
    public void ProfileShowsStatsAndRankAndChangesLanguage()
    {
        using (var run = new GameRun().Start())
        {
            MainMenuTests.NewPlayer(run, "eve@example.com");
            int userId = GameManager.instance.playerProfil.user.userId;
            // The store's profile is changed in place; the client only sees these values after the
            // restart below.
            var profil = run.server.Store.Profile(userId);
            profil["stats"]["Victory"] = 6;
            profil["stats"]["Defeat"] = 3;
            profil["stats"]["Rank"] = 1500;
            profil["battlePoint"] = 1234;
            run.Start(newDevice: false);
            MainMenuTests.InMainMenu(run);

            OpenProfile(run);
            Assert.Equal("6", run.Shown(Profile + "Victories"));
            Assert.Equal("3", run.Shown(Profile + "Defeats"));
            // 6 victories over 3 defeats gives 6 / 3 = 2, shown with two decimals.
            Assert.Equal("2.00", run.Shown(Profile + "Ratio"));
            Assert.Equal("Rank 1500", run.Shown(Profile + "Rank"));
            // The test expects a rank of 1500 to show the SilverII icon and the LevelII level.
            Assert.Equal("SilverII", Image(Profile + "RankIcon").sprite.name);
            Assert.Equal("LevelII", Image(Profile + "RankLevel").sprite.name);
            Assert.Equal("1234", run.Shown(Profile + "Gold"));
            Assert.Equal("Version 1.0.0", run.Shown(Profile + "Version"));

            // The language in use again changes nothing.
            var navigator = UnityEngine.Object.FindObjectOfType<MenusNavigator>();
            // The navigator found above is held across the language change; Unity's overloaded ==
            // reports a destroyed object as null, so it tells whether the menus were rebuilt.
            run.Do("press " + Profile + "Languages");
            Assert.Equal("English", run.Shown("Canvas/Languages(Clone)/Selected"));
            run.Do("press Canvas/Languages(Clone)/Valid");
            EngineLoop.RunUntil(() => false, 30);
            // Choosing the language already in use leaves the same navigator alive.
            Assert.True(navigator != null);

            run.Do("press " + Profile + "Languages", "press Canvas/Languages(Clone)/French", "press Canvas/Languages(Clone)/Valid");
            MainMenuTests.InMainMenu(run);
            // Switching to French rebuilt the menus and destroyed the held navigator.
            Assert.True(navigator == null);
            OpenProfile(run);
            Assert.Equal("Niveau 1", run.Shown(Profile + "Level"));

            // A creator shows the creator's rank and no rank level; the language stays.
            profil["creator"] = true;
            // Quitting and restarting makes the client read the creator flag; the French "Rang"
            // shows the language choice survived the restart.
            run.Do("quit");
            run.Start(newDevice: false);
            MainMenuTests.InMainMenu(run);
            OpenProfile(run);
            Assert.Equal("Rang 1500", run.Shown(Profile + "Rank"));
            Assert.Equal("CREATOR", Image(Profile + "RankIcon").sprite.name);
            // A creator's rank level image is disabled rather than given a sprite.
            Assert.False(Image(Profile + "RankLevel").enabled);
        }
    }

    [Fact]
    public void LogoutAsksThenForgetsTheAccountAndQuits()
    {
        using (var run = new GameRun().Start())
        {
            MainMenuTests.NewPlayer(run, "fay@example.com");
            OpenProfile(run);
            run.Do("press " + Profile + "Logout");
            Assert.Equal("Log out", run.Shown("Canvas/YesNo(Clone)/Title"));
            // Answering No closes the question, keeps the profile menu and asks the engine for no
            // quit.
            run.Do("press Canvas/YesNo(Clone)/Buttons/No");
            run.Until(() => GameObject.Find("Canvas/YesNo(Clone)") == null, "the question closed");
            Assert.False(EngineLoop.quitRequested);
            Assert.Equal(MenuHolder.Menus.UserProfile, MenusNavigator.GetCurrentStateStatic());

            // Yes asks the engine to quit and signs the player out of Google Play Games.
            run.Do("press " + Profile + "Logout", "press Canvas/YesNo(Clone)/Buttons/Yes");
            Assert.True(EngineLoop.quitRequested);
            Assert.False(GooglePlayGames.PlayGamesPlatform.Instance.localUser.authenticated);

            run.Start(newDevice: false);
            // On restart on the same device the sign-in choice shows again and the stored email
            // and token keys are gone, so no account is restored.
            run.Until(() => run.launcher.newOrRestorePopUp.triggersSet.Contains("Show"), "the sign-in choice");
            Assert.False(PlayerPrefs.HasKey("email"));
            Assert.False(PlayerPrefs.HasKey("token"));
        }
    }

    [Fact]
    public void NewsShowWithTheirTimeLeftUntilHiddenForToday()
    {
        using (var run = new GameRun().Start())
        {
            MainMenuTests.NewPlayer(run, "gus@example.com");
            // No news: the panel closes at once.
            Assert.Null(GameObject.Find("Canvas/WhatsNews"));

            // The news set is stored under id 0, not the player's id. The first news ends two days
            // and a minute from now; the test expects the remaining seconds after the restart to
            // be dropped, leaving 02d 00h 00m.
            var news = run.server.Store.Set(0, "whatsnews");
            news.Add(new JObject { ["id"] = 1, ["name"] = "Dragon", ["path"] = "News/Dragon", ["description"] = "The dragon is here", ["endDate"] = DateTime.UtcNow.AddDays(2).AddMinutes(1) });
            news.Add(new JObject { ["id"] = 2, ["name"] = "Shop", ["path"] = "News/Shop", ["description"] = "A new shop" });
            run.Start(newDevice: false);
            MainMenuTests.InMainMenu(run);
            // The description exists before its text arrives, so the wait is for non-empty text,
            // not just the object.
            run.Until(() => GameObject.Find("Canvas/WhatsNews/Description") != null && run.Shown("Canvas/WhatsNews/Description") != string.Empty, "the news");
            Assert.Equal("The dragon is here", run.Shown("Canvas/WhatsNews/Description"));
            Assert.Equal("02d 00h 00m", run.Shown("Canvas/WhatsNews/TimeLeft/Text"));
            // One slide is made per news entry.
            Assert.Equal(2, GameObject.Find("Canvas/WhatsNews/Fader/Slides").transform.childCount);

            // The next slide fades in by itself; it has no end date.
            run.Until(() => run.Shown("Canvas/WhatsNews/Description") == "A new shop", "the second news");
            // A news without endDate gets no TimeLeft object.
            Assert.Null(GameObject.Find("Canvas/WhatsNews/TimeLeft"));

            bool closed = false;
            // The Closed handler is hooked before the presses, so the wait below cannot miss the
            // event.
            UnityEngine.Object.FindObjectOfType<WhatsNewsDisplayer>().Closed += () => closed = true;
            // DontShow before Close hides the news for the rest of the day.
            run.Do("press Canvas/WhatsNews/DontShow", "press Canvas/WhatsNews/Close");
            run.Until(() => closed, "the news closed");
            Assert.Null(GameObject.Find("Canvas/WhatsNews"));

            run.Do("quit");
            run.Start(newDevice: false);
            MainMenuTests.InMainMenu(run);
            // One step after reaching the main menu gives the panel its chance to open; it stays
            // closed because of DontShow.
            EngineLoop.Step();
            Assert.Null(GameObject.Find("Canvas/WhatsNews"));
        }
    }

    [Fact]
    public void MusicFollowsTheMenuAndTheScene()
    {
        using (var run = new GameRun().Start())
        {
            MainMenuTests.NewPlayer(run, "hal@example.com");
            var music = SoundManager.instance.audioGroups[(int)SoundManager.AudioGroup.Music];
            run.Until(() => music.clip != null && music.clip.name == "MainMenu", "the main menu's music");
            Assert.True(music.loop);
            Assert.True(music.isPlaying);
            // Entering the main menu's music fires TransitionMusic as the latest trigger.
            Assert.Equal("TransitionMusic", SoundManager.instance.anim.triggersSet.Last());

            // Back on the main menu, its music goes on without a transition.
            int transitions = SoundManager.instance.anim.triggersSet.Count;
            // The trigger count was taken before this round trip to the profile; an equal count
            // after it means no transition ran.
            run.Do("press Canvas/Header/Profile");
            MainMenuTests.Menu(run, MenuHolder.Menus.UserProfile);
            run.Do("press Canvas/Header/Back");
            MainMenuTests.Menu(run, MenuHolder.Menus.MainMenu);
            Assert.Equal(transitions, SoundManager.instance.anim.triggersSet.Count);
            Assert.True(music.isPlaying);

            run.Do("press Canvas/PortalBar/Arena");
            // The arena button loads the Phase0 scene, whose music is the clip of the same name.
            run.Until(() => SceneManager.GetActiveScene().name == "Phase0", "the arena scene");
            run.Until(() => music.clip.name == "Phase0", "the arena's music");
            Assert.True(music.isPlaying);
        }
    }
}
