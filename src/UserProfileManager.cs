/*
 * Profile menu driven by MenuHolder hooks. OnEnter calls Init, which fills the texts from the
 * current user and their stats, picks the rank icon and tier sprite, and seeds a stats animation.
 * OnUpdate advances that animation while its timer is below 1, and reloads the avatar whenever the
 * user's avatarId changes. The button handlers open pop-ups or URLs, start the credits, switch
 * language by reloading the main menu, or log out after a yes/no confirmation.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

public class UserProfileManager : MenuHolder
{
	[Header("Appearance")]
	public Text userNameText;
	public Text gameIDText;
	public Image userAvatar;
	/// <summary>
	/// Id of the avatar currently shown. OnUpdate compares it with the user's id to decide when to
	/// reload the sprite.
	/// </summary>
	private int _avatarID = 0;

	[Header("Level")]
	public Text levelText;
	public Image levelFillingBar;
	public Text levelPercentText;

	[Header("Rank")]
	public Text rankText;
	public Image rankIcon;
	public Image rankLevel;

	[Header("Stats")]
	public Text victoriesCountText;
	public Text defeatsCountText;
	public Text VDRatioText;
	public Image victoriesDisk;
	public Image defeatsDisk;
	/// <summary>
	/// Holds the animation's targets and its 0-to-1 progress timer, shared by InitAnimationStats
	/// and UpdateAnimationStats.
	/// </summary>
	private UserProfileManager.AnimationStatsData _animationStatsData;

	[Header("Currencies")]
	public Text jinraiParchmentAmount;
	public Text goldAmount;
	public Text forgeScrapAmount;

	[Header("Software")]
	public Text versionText;

	[Header("Credits")]
	public UserProfileCredits credits;

	[Header("Resources")]
	public Sprite[] rankLevelSprites = new Sprite[3];
	/// <summary>
	/// Duration in seconds: each frame adds deltaTime / animationStatsLength to the timer, so the
	/// default of 3 gives a three-second animation.
	/// </summary>
	public float animationStatsLength = 3f;

	[Header("Community")]
	public string assistancePage = string.Empty;
	public string communityPage = string.Empty;

	protected override void OnEnter()
	{
		this.Init();
	}

	protected override void OnUpdate()
	{
		// The animation runs until UpdateAnimationStats pushes the timer to 1, and stays idle
		// until InitAnimationStats resets it to 0.
		if (this._animationStatsData.timer < 1f)
		{
			this.UpdateAnimationStats();
		}
		UserNetwork user = GameManager.instance.playerProfil.user;
		// Polling every frame shows avatar changes made elsewhere. The new id is recorded even
		// when no sprite is found, so a failed lookup is not retried.
		if (user != null && this._avatarID != user.avatarId)
		{
			this._avatarID = user.avatarId;
			Sprite avatar = GameManager.instance.avatars.GetFromId(this._avatarID);
			if (avatar != null)
			{
				this.userAvatar.sprite = avatar;
			}
		}
	}

	protected override void OnExit()
	{
	}

	private void Init()
	{
		UserNetwork user = GameManager.instance.playerProfil.user;
		// Either early return leaves every field showing whatever it held before.
		if (user == null)
		{
			Debug.LogError("UserProfileManager::Init : playerProfile.user is null");
			return;
		}
		StatS stats = user.stats;
		if (stats == null)
		{
			Debug.LogError("UserProfileManager::Init : playerProfile.user.stats is null");
			return;
		}
		// The translated template contains a %version% placeholder that the next line fills in.
		// The %ID%, %level% and %rank% templates below work the same way.
		this.versionText.text = TranslationManager.GetTranslationStatic("Version", "Profil");
		this.versionText.text = this.versionText.text.Replace("%version%", Application.version);

		// Appearance
		this.userNameText.text = user.userName;
		this.gameIDText.text = TranslationManager.GetTranslationStatic("GameID", "Profil");
		this.gameIDText.text = this.gameIDText.text.Replace("%ID%", user.gameId);
		Sprite avatar = GameManager.instance.avatars.GetFromId(user.avatarId);
		if (avatar != null)
		{
			// If the lookup fails here, _avatarID keeps its old value, so OnUpdate makes one more
			// attempt on the next frame.
			this._avatarID = user.avatarId;
			this.userAvatar.sprite = avatar;
		}

		// Level
		this.levelText.text = TranslationManager.GetTranslationStatic("Level", "Profil");
		this.levelText.text = this.levelText.text.Replace("%level%", user.level.Level.ToString());

		// Rank
		this.rankText.text = TranslationManager.GetTranslationStatic("Rank", "Profil");
		this.rankText.text = this.rankText.text.Replace("%rank%", stats.Rank.ToString());
		RankSkin rankSkin = GameManager.instance.rankSkins.GetRankSkin(stats.Rank);
		this.rankIcon.sprite = rankSkin.icon;
		// Creator accounts get the "CREATOR" skin icon in place of their rank icon, and the tier
		// image is hidden.
		if (user.creator)
		{
			this.rankIcon.sprite = GameManager.instance.rankSkins.GetRankSkin("CREATOR").icon;
			this.rankLevel.enabled = false;
		}
		else
		{
			// The longest suffix is tested first, because a name ending in "III" also ends in "II"
			// and "I". For example, "GOLD II" fails the "III" test (its last three characters are
			// " II") and then matches "II", giving index 1.
			if (rankSkin.name.Substring(rankSkin.name.Length - 3, 3) == "III")
			{
				this.rankLevel.sprite = this.rankLevelSprites[2];
			}
			else if (rankSkin.name.Substring(rankSkin.name.Length - 2, 2) == "II")
			{
				this.rankLevel.sprite = this.rankLevelSprites[1];
			}
			else if (rankSkin.name.Substring(rankSkin.name.Length - 1, 1) == "I")
			{
				this.rankLevel.sprite = this.rankLevelSprites[0];
			}
			else
			{
				// A name with no numeral suffix hides the tier image.
				this.rankLevel.enabled = false;
			}
		}


		// Stats
		this.InitAnimationStats(stats.Victory, stats.Defeat, user.level.GetPercentLvlProgress());

		// Credits
		this.credits.Init();

		// Currencies
		this.jinraiParchmentAmount.text = string.Empty + user.jinraiParchment;
		this.goldAmount.text = string.Empty + user.battlePoint;
		this.forgeScrapAmount.text = string.Empty + user.forgeScrap;
	}

	private void InitAnimationStats(float victoriesCount, float defeatsCount, float xpPercent)
	{
		this._animationStatsData.victoriesCount = victoriesCount;
		this._animationStatsData.defeatsCount = defeatsCount;
		// With no defeats, the ratio falls back to the victory count to avoid dividing by zero.
		// For example, 5 wins and 0 losses shows 5.00, while 6 wins and 3 losses shows 2.00.
		if (defeatsCount <= 0f)
		{
			this._animationStatsData.ratio = victoriesCount;
		}
		else
		{
			this._animationStatsData.ratio = victoriesCount / defeatsCount;
		}
		float gamesCount = victoriesCount + defeatsCount;
		// Zero games leaves both disks empty. Otherwise the two shares sum to 1: 3 wins and 1 loss
		// gives 0.75 and 0.25.
		if (gamesCount <= 0f)
		{
			this._animationStatsData.victoriesGamesRatio = 0f;
			this._animationStatsData.defeatsGamesRatio = 0f;
		}
		else
		{
			this._animationStatsData.victoriesGamesRatio = victoriesCount / gamesCount;
			this._animationStatsData.defeatsGamesRatio = defeatsCount / gamesCount;
		}

		this._animationStatsData.xpPercent = xpPercent;
		// These set the final fill and "0 %", but the first UpdateAnimationStats frame overwrites
		// both with values lerped from 0.
		this.levelFillingBar.fillAmount = xpPercent;
		this.levelPercentText.text = "0 %";

		// Resetting the timer to 0 is what makes OnUpdate start animating.
		this._animationStatsData.timer = 0f;
	}

	private void UpdateAnimationStats()
	{
		// For example, a deltaTime of 0.016 with the default 3 s length adds about 0.0053 per
		// frame. Clamp01 stops the last step from overshooting the targets.
		float step = Time.deltaTime / this.animationStatsLength;
		this._animationStatsData.timer += step;
		this._animationStatsData.timer = Mathf.Clamp01(this._animationStatsData.timer);
		this.victoriesDisk.fillAmount = Mathf.Lerp(0f, this._animationStatsData.victoriesGamesRatio, this._animationStatsData.timer);
		this.defeatsDisk.fillAmount = Mathf.Lerp(0f, this._animationStatsData.defeatsGamesRatio, this._animationStatsData.timer);
		this.victoriesCountText.text = Mathf.Lerp(0f, this._animationStatsData.victoriesCount, this._animationStatsData.timer).ToString("0");
		this.defeatsCountText.text = Mathf.Lerp(0f, this._animationStatsData.defeatsCount, this._animationStatsData.timer).ToString("0");
		// N2 shows two decimals. P0 multiplies by 100 with no decimals, so 0.42 becomes 42
		// percent, formatted for the current culture.
		this.VDRatioText.text = Mathf.Lerp(0f, this._animationStatsData.ratio, this._animationStatsData.timer).ToString("N2");
		float xpProgress = Mathf.Lerp(0f, this._animationStatsData.xpPercent, this._animationStatsData.timer);
		this.levelPercentText.text = xpProgress.ToString("P0");
		this.levelFillingBar.fillAmount = xpProgress;
		// The finish hook runs on the single frame the timer reaches 1, since OnUpdate stops
		// calling this method afterwards.
		if (this._animationStatsData.timer >= 1f)
		{
			this.OnAnimationStatsFinished();
		}
	}

	private void OnAnimationStatsFinished()
	{
	}

	public void OnAssistanceClick()
	{
		Application.OpenURL(this.assistancePage);
	}

	public void OnCommunityClick()
	{
		Application.OpenURL(this.communityPage);
	}

	public void OnCreditClick()
	{
		this.credits.StartCredits();
	}

	public void OnLanguagesClick()
	{
		PopUpLanguage popUpLanguage = PopUpManager.Instance.Show(PopUpManager.PopUpType.Languages, string.Empty, string.Empty, string.Empty, null, null, true) as PopUpLanguage;
		// The pop-up opens preselected on the current language, and OnLanguageChange receives the
		// choice.
		popUpLanguage.Show(TranslationManager.GetLanguage());


		popUpLanguage.OnValidImpl = new PopUpLanguage.OnValid(this.OnLanguageChange);
	}

	public void OnLanguageChange(SystemLanguage newLanguage)
	{
		// Choosing the current language does nothing. Otherwise the choice is stored under
		// "Language" as its enum int, and "Main Menu" is reloaded so texts are re-read in the new
		// language.
		if (newLanguage != TranslationManager.GetLanguage())
		{
			TranslationManager.SetLanguage(newLanguage);
			PlayerPrefs.SetInt("Language", (int)newLanguage);
			SmoothSceneLoader.SwitchToScene("Main Menu", null, 0f, null, null);
		}
	}

	public void OnSettingsClick()
	{
		PopUpManager.Instance.Show(PopUpManager.PopUpType.Settings, string.Empty, string.Empty, string.Empty, null, null, true);
	}

	public void OnSocialNetworkClick()
	{
		PopUpManager.Instance.Show(PopUpManager.PopUpType.SocialNetworks, string.Empty, string.Empty, string.Empty, null, null, true);
	}

	public void OnLogoutClick()
	{
		PopUpYesNo popUpYesNo = PopUpManager.Instance.Show(PopUpManager.PopUpType.YesNo, TranslationManager.GetTranslationStatic("LogoutMessage", "PopUpLogout"), TranslationManager.GetTranslationStatic("LogoutTitle", "PopUpLogout"), string.Empty, null, null, true) as PopUpYesNo;
		popUpYesNo.OnClickedHandler += this.LogoutAndQuit;
	}

	private void LogoutAndQuit(bool isYes, object userState = null)
	{
		// Only a yes answer acts: it deletes the stored login keys, signs out of Play Games and
		// quits the application.
		if (isYes)
		{
			PlayerPrefs.DeleteKey("email");
			PlayerPrefs.DeleteKey("pwd");
			PlayerPrefs.DeleteKey("token");
			PlayerPrefs.DeleteKey("Gplay");
			GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
			Application.Quit();
		}
	}

	private struct AnimationStatsData
	{
		public float victoriesCount;
		public float defeatsCount;
		public float ratio;
		public float victoriesGamesRatio;
		public float defeatsGamesRatio;
		public float xpPercent;
		public float timer;
	}
}
