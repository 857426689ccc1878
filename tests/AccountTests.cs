/*
 * Drives the game's account flows end to end through a GameRun: it types into and presses UI
 * objects named by hierarchy path, waits with Until for a condition given with a label, and then
 * checks the device's PlayerPrefs, the test server's stored data and what GameManager loaded. Each
 * test starts a run; Start(newDevice: false) is used where saved data must carry over, and a plain
 * Start where the sign-in choice must appear again. Creating an account and reaching the main menu
 * are shared helpers that the other tests build on.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class AccountTests
{
    /// <summary>
    /// Hierarchy path prefixes of the create-account and restore forms; each Do command appends a
    /// field name and then, after a space, the text to type.
    /// </summary>
    private const string Create = "Canvas/NewUser/Form/";
    private const string Restore = "Canvas/Restore/Form/";

    /// <summary>
    /// Waits for the sign-in choice pop-up to get its Show trigger, then picks New and fills in the
    /// form with the same password twice, so the repeat matches, before pressing OK.
    /// </summary>
    private static void CreateAccount(GameRun run, string email, string password)
    {
        run.Until(() => run.launcher.newOrRestorePopUp.triggersSet.Contains("Show"), "the sign-in choice");
        run.Do("press Canvas/NewOrRestore/New", "type " + Create + "UserName " + email, "type " + Create + "Password " + password,
               "type " + Create + "RePassword " + password, "press " + Create + "OK");
    }

    /// <summary>
    /// Waits for the active scene to become Main Menu, then requires the launcher's progress bar to
    /// read 100%, so a partial load fails here rather than in a later assertion.
    /// </summary>
    private static void ReachMainMenu(GameRun run)
    {
        run.Until(() => SceneManager.GetActiveScene().name == "Main Menu", "the main menu");
        Assert.Equal("100%", run.launcher.progressBar.value.text);
    }

    [Fact]
    public void CreatedAccountReachesMainMenuWithItsDataAndIsRemembered()
    {
        using (var run = new GameRun().Start())
        {
            CreateAccount(run, "alice@example.com", "secret1");
            ReachMainMenu(run);
            var user = GameManager.instance.playerProfil.user;
            Assert.Equal("alice@example.com", PlayerPrefs.GetString("email"));
            // The device keeps the server's token, never the password.
            Assert.False(PlayerPrefs.HasKey("pwd"));
            Assert.DoesNotContain("secret1", System.IO.File.ReadAllText(System.IO.Path.Combine(Application.persistentDataPath, "playerprefs.json")));
            Assert.Equal(user.userId, RestIO.instance.userId);
            // The user's spirits on the server are compared in order with those the game loaded;
            // weapons are compared by count only.
            var spirits = run.server.Store.Set(user.userId, "userspirits");
            Assert.NotEmpty(spirits);
            Assert.Equal(spirits.Select(s => (int)s["spiritId"]), GameManager.instance.userSpirits.list.Select(s => s.spiritId));
            Assert.Equal(run.server.Store.Set(user.userId, "userweapons").Count, GameManager.instance.userWeapons.list.Count);

            // A restart that keeps the device's data must sign in by itself, without setting any
            // trigger on the sign-in choice.
            run.Start(newDevice: false);
            ReachMainMenu(run);
            Assert.Empty(run.launcher.newOrRestorePopUp.triggersSet);
            Assert.Equal(user.userId, GameManager.instance.playerProfil.user.userId);

            // A password that an older version kept signs in once, then is dropped.
            PlayerPrefs.DeleteKey("token");
            PlayerPrefs.SetString("pwd", "secret1");
            PlayerPrefs.Save();
            run.Start(newDevice: false);
            ReachMainMenu(run);
            Assert.False(PlayerPrefs.HasKey("pwd"));

            // A token that the server refuses is forgotten: after the retry, the password is asked.
            PlayerPrefs.SetString("token", Newtonsoft.Json.JsonConvert.SerializeObject(new Token { access_token = "refused", expires_in = 3600, obtained = System.DateTime.UtcNow }));
            PlayerPrefs.Save();
            run.Start(newDevice: false);
            run.Until(() => PopUpManager.Instance.currentPopUp is PopUpYesNo, "the retry pop-up");
            // Pressing Yes retries; since the refused token has been forgotten, the restore form
            // opens with the saved email already filled in.
            run.Do("press Canvas/YesNo(Clone)/Buttons/Yes");
            run.Until(() => run.launcher.restorePopUp.triggersSet.Contains("Show"), "the password asked");
            Assert.Equal("alice@example.com", run.launcher.restoreProfil.email.text);
            run.Do("type " + Restore + "Password secret1", "press " + Restore + "OK");
            ReachMainMenu(run);
        }
    }

    [Fact]
    public void WithoutPlayGamesTheAccountIsRememberedToo()
    {
        try
        {
            using (var run = new GameRun())
            {
                // Set before Start so the very first launch already runs without Play Games; the
                // finally block restores it because the flag is static and shared with other
                // tests.
                GooglePlayGames.PlayGamesPlatform.signInSucceeds = false;
                run.Start();
                CreateAccount(run, "gus@example.com", "secret1");
                ReachMainMenu(run);
                run.Start(newDevice: false);
                ReachMainMenu(run);
            }
        }
        finally
        {
            GooglePlayGames.PlayGamesPlatform.signInSucceeds = true;
        }
    }

    [Fact]
    public void RestoredAccountOnAnotherDeviceReachesMainMenu()
    {
        using (var run = new GameRun().Start())
        {
            CreateAccount(run, "erin@example.com", "secret1");
            ReachMainMenu(run);
            int userId = GameManager.instance.playerProfil.user.userId;
            var spirits = run.server.Store.Set(userId, "userspirits").Select(s => (int)s["spiritId"]).ToList();
            run.server.Store.Profile(userId)["spiritRune"] = 11;

            // A plain Start acts as a new device: the sign-in choice shows again, and Restore is
            // used with the same email and password.
            run.Start();
            run.Until(() => run.launcher.newOrRestorePopUp.triggersSet.Contains("Show"), "the sign-in choice");
            run.Do("press Canvas/NewOrRestore/Restore", "type " + Restore + "Email erin@example.com", "type " + Restore + "Password secret1",
                   "press " + Restore + "OK");
            ReachMainMenu(run);
            Assert.Equal(userId, GameManager.instance.playerProfil.user.userId);
            Assert.Equal(spirits, GameManager.instance.userSpirits.list.Select(s => s.spiritId));
            Assert.False(PlayerPrefs.HasKey("pwd"));
            // Eleven spirit runes became two runes of random spirits; the one left over stays.
            var profile = run.server.Store.Profile(userId);
            // Two runes with one left over means five spirit runes per rune: 2 × 5 + 1 = 11.
            Assert.Equal(1, (int)profile["spiritRune"]);
            Assert.Equal(2, profile["runes"].Sum(r => (int)r["count"]));
        }
    }

    [Fact]
    public void TakenNameIsShownInTheForm()
    {
        using (var run = new GameRun().Start())
        {
            CreateAccount(run, "bob@example.com", "secret1");
            ReachMainMenu(run);
            run.Start();
            CreateAccount(run, "bob@example.com", "other12");
            // The second account uses the same email as its user name, so the server refuses it;
            // the test waits for the error text before reading it.
            run.Until(() => run.Shown(Create + "Error") != string.Empty, "the error text");
            Assert.Equal("This name is already taken", run.Shown(Create + "Error"));
            Assert.True(run.launcher.createProfil.okBtn.interactable);
            Assert.Single(run.server.Store.Accounts);
        }
    }

    [Fact]
    public void WrongPasswordIsRefused()
    {
        using (var run = new GameRun().Start())
        {
            CreateAccount(run, "carol@example.com", "secret1");
            ReachMainMenu(run);
            run.Start();
            run.Until(() => run.launcher.newOrRestorePopUp.triggersSet.Contains("Show"), "the sign-in choice");
            // Only the password differs from the one the account was created with.
            run.Do("press Canvas/NewOrRestore/Restore", "type " + Restore + "Email carol@example.com", "type " + Restore + "Password wrong12", "press " + Restore + "OK");
            run.Until(() => run.Shown(Restore + "Error") != string.Empty, "the error text");
            Assert.Equal("Wrong email or password", run.Shown(Restore + "Error"));
            Assert.True(run.launcher.restoreProfil.okBtn.interactable);
            Assert.NotEqual("Main Menu", SceneManager.GetActiveScene().name);
        }
    }

    [Fact]
    public void ShortOrEmptyPasswordKeepsOkDisabled()
    {
        using (var run = new GameRun().Start())
        {
            // No OK press is needed: the button's state follows the typed fields, so three
            // characters leave it off and four turn it on.
            run.Do("type " + Restore + "Email dan@example.com", "type " + Restore + "Password abc");
            Assert.False(run.launcher.restoreProfil.okBtn.interactable);
            run.Do("type " + Restore + "Password abcd");
            Assert.True(run.launcher.restoreProfil.okBtn.interactable);
            // A type command with no text after the field name empties the field, which turns OK
            // off again and shows the empty-password message.
            run.Do("type " + Restore + "Password");
            Assert.False(run.launcher.restoreProfil.okBtn.interactable);
            Assert.Equal("Please enter a password", run.Shown(Restore + "Error"));
        }
    }
}
