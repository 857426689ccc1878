/*
 * Builds the profile menu's holder: a UserProfileManager on the UserProfile child, with each text
 * and image it shows made as a named child of the screen. It also loads the rank level sprites
 * from Resources, builds the credits roll with its animator, and wires the Languages, Credits and
 * Logout buttons to the manager's handlers. The manager is returned so the navigator can drive it.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class MainMenuScene
{
    /// <summary>
    /// The profile screen: the player's name, id, avatar, level, rank, stats, currencies, the
    /// game's version and credits, with the Languages, Credits and Logout buttons.
    /// </summary>
    private static MenuHolder UserProfile(GameObject canvas)
    {
        var screen = FirstScene.Child(canvas, "UserProfile");
        var profile = screen.AddComponent<UserProfileManager>();
        profile.menuName = MenuHolder.Menus.UserProfile;
        profile.holderObject = screen;
        profile.userNameText = Text(screen, "Name");
        profile.gameIDText = Text(screen, "GameID");
        profile.userAvatar = FirstScene.Child(screen, "Avatar").AddComponent<Image>();
        profile.levelText = Text(screen, "Level");
        profile.levelFillingBar = FirstScene.Child(screen, "LevelBar").AddComponent<Image>();
        profile.levelPercentText = Text(screen, "LevelPercent");
        profile.rankText = Text(screen, "Rank");
        profile.rankIcon = FirstScene.Child(screen, "RankIcon").AddComponent<Image>();
        profile.rankLevel = FirstScene.Child(screen, "RankLevel").AddComponent<Image>();
        profile.victoriesCountText = Text(screen, "Victories");
        profile.defeatsCountText = Text(screen, "Defeats");
        profile.VDRatioText = Text(screen, "Ratio");
        profile.victoriesDisk = FirstScene.Child(screen, "VictoriesDisk").AddComponent<Image>();
        profile.defeatsDisk = FirstScene.Child(screen, "DefeatsDisk").AddComponent<Image>();
        profile.jinraiParchmentAmount = Text(screen, "Parchments");
        profile.goldAmount = Text(screen, "Gold");
        profile.forgeScrapAmount = Text(screen, "ForgeScrap");
        profile.versionText = Text(screen, "Version");
        // The loop bound is the length of the manager's own rankLevelSprites array, so that array
        // sets how many sprites are loaded.
        for (int i = 0; i < profile.rankLevelSprites.Length; i++)
        {
            // The names use repeated I's: i = 0 loads Ranks/LevelI, and i = 2 loads
            // Ranks/LevelIII.
            profile.rankLevelSprites[i] = Resources.Load<Sprite>("Ranks/Level" + new string('I', i + 1));
        }

        // The credits roll is its own child, with a UserProfileCredits that holds its inner panel
        // and its animator.
        var roll = FirstScene.Child(screen, "CreditsRoll");
        profile.credits = roll.AddComponent<UserProfileCredits>();
        profile.credits.panel = FirstScene.Child(roll, "Panel");
        profile.credits.animator = roll.AddComponent<Animator>();
        // The roll's last frame hides it.
        profile.credits.animator.OnClipEnd("Start", 20f, () => profile.credits.panel.SetActive(false));

        FirstScene.Button(screen, "Languages", profile.OnLanguagesClick);
        FirstScene.Button(screen, "Credits", profile.OnCreditClick);
        FirstScene.Button(screen, "Logout", profile.OnLogoutClick);
        return profile;
    }

    /// <summary>
    /// Creates the named child, adds a UI Text to it, and returns that component for the manager's
    /// field.
    /// </summary>
    private static Text Text(GameObject parent, string name)
    {
        return FirstScene.Child(parent, name).AddComponent<Text>();
    }
}
