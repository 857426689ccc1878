/*
 * Drives the startup connection. It fetches the player profile; if none exists, it asks for a
 * nickname and creates a profile. It then loads the player's data sets and switches to the main
 * menu. CheckFirstConnection starts the chain with GetProfilFromToken as the callback. A
 * NotExistException there shows the nickname panel, after which InitFirstConnection saves the
 * nickname and requests a new profile, answered in CreateProfilCallback. Both success paths
 * register the device when gcm is set and end in ConnectPlayer. ConnectPlayer sends one request
 * per data set and counts the replies in UpdateSOCallback, which moves the progress bar and loads
 * the scene once all expected replies are in.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SplashScreenMgr : MonoBehaviour {

	public static SplashScreenMgr instance;
	public string connectingContent = "Connecting";
	public Animator connectionAnimator;
	public Text message;
	public InputField pseudoTxt;

	public Button okBtn;
	public float dotConnectingTime;
	public float fakeConnectedTime = 0.5f;

	/// <summary>
	/// Set only after a profile is created during this run. ConnectPlayer reads it to skip the
	/// daily step request and to flag daily rewards as a first connection.
	/// </summary>
	private bool _firstConnect;

	/// <summary>
	/// Counts the data replies received so far. It is compared with updateActions.Count to decide
	/// when loading is done.
	/// </summary>
	private int _updateSOIterator;
	/// <summary>
	/// Only the Count of this list is read. It fixes how many UpdateSOCallback calls the connection
	/// waits for; the stored delegates are not invoked here.
	/// </summary>
	private List<Action<object[], Action<object, Exception, object>, object, bool>> updateActions = new List<Action<object[], Action<object, Exception, object>, object, bool>>();

	/// <summary>
	/// When set, Awake clears the saved nickname, subscription and first-connection keys.
	/// </summary>
	public bool reset;

	public GCMRegister gcm;

	public ProgressBar progressBar;

	private Action<object> tutorialCallback;

	#region MonoBehaviour
	protected void Awake() {
		// Static handle; a later instance's Awake replaces it.
		instance = this;

		if (reset)
			Reset();
	}

	/// <summary>
	/// Deletes the three keys and writes PlayerPrefs to disk at once.
	/// </summary>
	public void Reset() {
		PlayerPrefs.DeleteKey("Subscribed");
		PlayerPrefs.DeleteKey("FirstConnection");
		PlayerPrefs.DeleteKey("nickName");
		PlayerPrefs.Save();
	}

	protected void Start() {
		Application.targetFrameRate = 60;
	}
	#endregion

	#region public methods
	private void SetConnected()
	{
		CheckFirstConnection();
	}

	public void CheckFirstConnection() {
		GameManager.instance.playerProfil.UpdateSO(null, GetProfilFromToken, null, true);
	}

	/// <summary>
	/// Stores the typed nickname locally first. The profile request goes out only when GplayManager
	/// reports an authenticated session; otherwise nothing more happens.
	/// </summary>
	public void InitFirstConnection() {
		PlayerPrefs.SetString ("nickName", pseudoTxt.text);
		PlayerPrefs.Save ();
		Debug.Log ("GPLAY authenticated " + GplayManager.instance.authenticated);
		if (GplayManager.instance.authenticated) {
			ProfilS profil = new ProfilS ();
			profil.name = pseudoTxt.text;
			profil.tokenid = GplayManager.instance.tokenId;
			// The reply, success or error, arrives in CreateProfilCallback.
			RestIO.instance.Request<ProfilS> ("profil", "CreateProfil", profil, new Action<object, Exception, object>[]{ CreateProfilCallback }, null, true, true, RestIO.RESTMethod.POST);
		}
	}

	/// <summary>
	/// On success the device is registered and the player connects; a lookup with no profile
	/// asks for a nickname, internet errors offer a retry, and other errors quit when the popup closes.
	/// </summary>
	public void GetProfilFromToken(object user, Exception error, object userState) {
		if (error == null) {
			// With a profile in hand, a device record is posted only when gcm is assigned, and
			// ConnectPlayer runs without waiting for that post.
			if (user != null && user is ProfilS) {
				if (gcm != null) {
					DeviceS device = new DeviceS ();
					device.userId = (user as ProfilS).id;
					device.gcmId = gcm.GetGCMID ();
					RestIO.instance.Request<ProfilS> ("devices", "CreateDevice", device, new Action<object, Exception, object>[1], null, true, true, RestIO.RESTMethod.POST);
				}
				ConnectPlayer();
			} else {
				// A success reply that carries no ProfilS shows an information popup with code 100
				// and attaches no retry handler.
				PopUpManager.Instance.Show(
					PopUpManager.PopUpType.Information,
					TranslationManager.GetTranslationStatic("RetryMessage", "Errors") + ". Error code : 100",
					TranslationManager.GetTranslationStatic("NetworkErrorTitle", "Errors"),
					string.Empty, null, null, true);
			}
		} else {
			PopUpYesNo popup = null;
			// A missing profile is not treated as a failure: it starts first-time setup by showing
			// the nickname panel.
			if (error is NotExistException) {
				AskNickNameCallBack(null, null, null);
			} else if (error is DoublonException || error is SQLException) {
				popup = PopUpManager.Instance.Show(
					PopUpManager.PopUpType.YesNo,
					TranslationManager.GetTranslationStatic("RetryMessage", "Errors") + ". Error code : " + error.Message,
					TranslationManager.GetTranslationStatic("NetworkErrorTitle", "Errors"),
					string.Empty, null, null, true) as PopUpYesNo;
				popup.OnClickedHandler += popUpErrorQuit;
			} else if (error is InternetException) {
				popup = PopUpManager.Instance.Show(
					PopUpManager.PopUpType.YesNo,
					TranslationManager.GetTranslationStatic("RetryMessage", "Errors") + ". Error code : " + error.Message,
					TranslationManager.GetTranslationStatic("NetworkErrorTitle", "Errors"),
					string.Empty, null, null, true) as PopUpYesNo;
				popup.OnClickedHandler += popup_OnClickedHandler;
			} else {
				popup = PopUpManager.Instance.Show(
					PopUpManager.PopUpType.YesNo,
					TranslationManager.GetTranslationStatic("RetryMessage", "Errors") + ". Error code : " + error.Message,
					TranslationManager.GetTranslationStatic("NetworkErrorTitle", "Errors"),
					string.Empty, null, null, true) as PopUpYesNo;
				popup.OnClickedHandler += popUpErrorQuit;
			}
		}
	}

	/// <summary>
	/// Closes the application whichever button was pressed.
	/// </summary>
	private void popUpErrorQuit(bool isYes, object userState = null)
	{
		Application.Quit ();
	}

	/// <summary>
	/// Yes restarts the whole chain from the profile fetch; No closes the application.
	/// </summary>
	private void popup_OnClickedHandler(bool isYes, object userState = null)
	{
		if (isYes)
			CheckFirstConnection();
		else
			Application.Quit ();
	}

	/// <summary>
	/// Clears earlier error text before the panel animates in. The parameters are ignored, so it
	/// can also be called directly.
	/// </summary>
	public void AskNickNameCallBack(object o, Exception error, object userState) {
		message.text = string.Empty;
		connectionAnimator.SetTrigger("Show");
	}

	public void CreateProfilCallback(object user, Exception error, object userState) {
		if (error == null) {
			if (user != null && user is ProfilS) {
				if (gcm != null) {
					DeviceS device = new DeviceS ();
					device.userId = (user as ProfilS).id;
					device.gcmId = gcm.GetGCMID ();
					RestIO.instance.Request<ProfilS> ("Devices", "CreateDevice", device, new Action<object, Exception, object>[1], null, true, true, RestIO.RESTMethod.POST);
				}
				// The local user is filled from the server reply before GenerateNewProfile reads
				// its userName.
				GameManager.instance.playerProfil.user.SetUser((ProfilS)user);
				GameManager.instance.GenerateNewProfile(GameManager.instance.playerProfil.user.userName);

				connectionAnimator.SetTrigger("Hide");
				// Must be set before ConnectPlayer, which reads it to choose the daily reward
				// path.
				_firstConnect = true;
				ConnectPlayer();
			} else {
				PopUpYesNo popup = PopUpManager.Instance.Show(
								PopUpManager.PopUpType.YesNo,
								TranslationManager.GetTranslationStatic("RetryMessage", "Errors") + ". Error code : 100",
								TranslationManager.GetTranslationStatic("NetworkErrorTitle", "Errors"),
								string.Empty, null, null, true) as PopUpYesNo;
				popup.OnClickedHandler += popup_OnClickedHandler;
			}
		} else {
			PopUpYesNo popup = null;
			if (error is ExistException) {
				// Shows the server's message in the panel, which stays open so another nickname
				// can be submitted.
				message.text = error.Message;
			} else if (error is DoublonException || error is SQLException) {
				popup = PopUpManager.Instance.Show(
					PopUpManager.PopUpType.YesNo,
					TranslationManager.GetTranslationStatic("RetryMessage", "Errors") + ". Error code : " + ((BaseException)error).codeError,
					TranslationManager.GetTranslationStatic("NetworkErrorTitle", "Errors"),
					string.Empty, null, null, true) as PopUpYesNo;
				popup.OnClickedHandler += popUpErrorQuit;
			} else if (error is InternetException) {
				popup = PopUpManager.Instance.Show(
					PopUpManager.PopUpType.YesNo,
					TranslationManager.GetTranslationStatic("RetryMessage", "Errors") + ". Error code : " + ((BaseException)error).codeError,
					TranslationManager.GetTranslationStatic("NetworkErrorTitle", "Errors"),
					string.Empty, null, null, true) as PopUpYesNo;
				popup.OnClickedHandler += popup_OnClickedHandler;
			} else {
				popup = PopUpManager.Instance.Show(
					PopUpManager.PopUpType.YesNo,
					TranslationManager.GetTranslationStatic("RetryMessage", "Errors") + ". Error code : " + (error as BaseException)?.codeError,
					TranslationManager.GetTranslationStatic("NetworkErrorTitle", "Errors"),
					string.Empty, null, null, true) as PopUpYesNo;
				popup.OnClickedHandler += popUpErrorQuit;
			}
		}
	}

	public void CheckNickName() {
		// Enabled only for three or more characters; the empty check is already covered by the
		// length test.
		okBtn.interactable = (pseudoTxt.text != string.Empty) && !(pseudoTxt.text.Length < 3);
	}
	#endregion

	private void ConnectPlayer()
	{
		// Rest init
		RestIO.instance.userId = GameManager.instance.playerProfil.user.userId;
		// Init update actions
		updateActions.Add(GameManager.instance.JinraisCodex.UpdateSO);
		// Each entry stands for one reply that will come back through UpdateSOCallback. The list
		// is filled before the requests below are sent, because each reply is compared against its
		// Count. A returning player without a Facebook id gets 10 entries; a first connection gets
		// 9.
		updateActions.Add(GameManager.instance.userPassiveBonuses.UpdateSO);
		updateActions.Add(GameManager.instance.userSpirits.UpdateSO);
		updateActions.Add(GameManager.instance.friends.UpdateSO);
		updateActions.Add(GameManager.instance.userWeapons.UpdateSO);
		updateActions.Add(GameManager.instance.userShields.UpdateSO);
		updateActions.Add(GameManager.instance.inGameMessages.UpdateSO);
		updateActions.Add(GameManager.instance.dailyRewards.UpdateSO);
		updateActions.Add(GameManager.instance.userSpiritSkins.UpdateSO);
		// A returning player also fetches the daily step. A first connection sets
		// dailyRewards.firstConnection instead.
		if (!_firstConnect) {
			updateActions.Add(GameManager.instance.dailyRewards.GetDailyStep);
		} else {
			GameManager.instance.dailyRewards.firstConnection = true;

		}
		// Update friends specifically
		if (!string.IsNullOrEmpty(GameManager.instance.playerProfil.user.fbId)) {
			updateActions.Add(GameManager.instance.friends.GetProfilsFromFacebookId);
		}
		// Update all MultiItemSO
		GameManager.instance.JinraisCodex.UpdateSO(null, UpdateSOCallback, null, false);
		// Requests go out in the same order as the list. Spirits and friends answer through their
		// own callbacks, and each of those still counts as one reply.
		GameManager.instance.userPassiveBonuses.UpdateSO(null, UpdateSOCallback, null, false);
		GameManager.instance.userSpirits.UpdateSO(null, userSpiritsCallback, null, false);
		GameManager.instance.friends.UpdateSO(null, friendsCallback, null, false);
		GameManager.instance.userWeapons.UpdateSO(null, UpdateSOCallback, null, false);
		GameManager.instance.userShields.UpdateSO(null, UpdateSOCallback, null, false);
		GameManager.instance.inGameMessages.UpdateSO(null, UpdateSOCallback, null, false);
		GameManager.instance.dailyRewards.UpdateSO(null, UpdateSOCallback, null, false);
		GameManager.instance.userSpiritSkins.UpdateSO(null, UpdateSOCallback, null, false);
		if (!_firstConnect) {
			GameManager.instance.dailyRewards.GetDailyStep(null, UpdateSOCallback, null, false);
		}
		// Enabled by default only when the key is absent, so a stored value is kept.
		if (!PlayerPrefs.HasKey("IAEventEnable")) {
			PlayerPrefs.SetInt("IAEventEnable", 1);
		}
		if (!PlayerPrefs.HasKey("IAEventFight")) {
			// IAEventFight is seeded only when absent, with a random count between the two
			// matchmaking settings. Because Range's int upper bound is exclusive, max+1 makes it
			// inclusive: a min of 3 and a max of 5 give 3, 4 or 5.
			int min = (int)GameManager.instance.gameSettings.GetSettingFromType("MatchmakingGameSettings").GetSettingValue(MatchmakingGameSettings.SettingsRef.BotMeetRndMinFight.ToString());
			int max = (int)GameManager.instance.gameSettings.GetSettingFromType("MatchmakingGameSettings").GetSettingValue(MatchmakingGameSettings.SettingsRef.BotMeetRndMaxFight.ToString());
			int turnRemaining = UnityEngine.Random.Range(min, max+1);
			PlayerPrefs.SetInt("IAEventFight", turnRemaining);
		}
		if (!string.IsNullOrEmpty(GameManager.instance.playerProfil.user.fbId)) {
			FaceBookManager.instance.ParseUserFriends();
		}
		if (gcm != null)
			RestIO.instance.gcmID = gcm.GetGCMID();
	}

	private void friendsCallback(object obj, Exception error, object userState)
	{
		// Starts the SignalR hub once the friends request answers, success or failure, then counts
		// the reply.
		HubClient.instance.StartSignalR();
		UpdateSOCallback (null, null, null);
	}

	private void userSpiritsCallback(object obj, Exception error, object userState)
	{
		UpdateSOCallback (null, null, null);
	}

	/// <summary>
	/// Errors are not inspected: every reply, failed or not, advances the count. Progress equals
	/// _updateSOIterator divided by updateActions.Count, computed with a multiply-by-100 and
	/// divide-by-100 round trip. For example, 3 replies out of 10 give 0.3, and the 10th reply
	/// loads the Main Menu scene.
	/// </summary>
	public void UpdateSOCallback(object obj, Exception error, object userState) {
		_updateSOIterator++;
		progressBar.Init(new ProgressValue()
		{
			min = 0,
			max = 1,
			current = (float)(_updateSOIterator*100) / updateActions.Count / 100f,
			last = (float)(_updateSOIterator*100) / updateActions.Count / 100f
		});

		// End of connection, load scene
		if (_updateSOIterator == updateActions.Count) {
			SmoothSceneLoader.SwitchToScene("Main Menu", tutorialCallback, 0f, null, null);
		}
	}
}
