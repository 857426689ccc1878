/*
 * Carries fight messages between two players through Photon RPCs, or feeds them straight to the
 * local bot in fights against the AI. Each Send method does one of three things: it hands the data
 * to IALogic.BaseBot.baseInstance, applies it locally as the opponent's (the IA flag), or calls
 * the matching Receive method on the other client. Symbol, fight-and-stats and gesture messages
 * also carry an id and are kept in sentMessage. A coroutine resends each one that is still
 * unacknowledged, and the receiver answers with ReceiveAck and drops ids it has already seen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PhotonGameNetwork : MonoBehaviour {

    /// <summary>
    /// Record of a sent RPC kept for resending: the method name and serialized payload to replay,
    /// an id from the shared counter, and the seconds since its last send.
    /// </summary>
    public class GameMessage {
        public int id;
        public string method;
        public byte[] param;
        /// <summary>
        /// Shared by every message, so ids run 0, 1, 2 across all message types. CleanUpRPC resets
        /// it to 0.
        /// </summary>
        public static int iterator = 0;
        public float time;

        private bool acked;
        public bool Acked {
            get {
                return acked;
            }
            // Acknowledging drops the payload, since UpdateAcknowledge never resends an acked
            // message. The entry itself stays in sentMessage.
            set {
                acked = value;
                param = null;
            }
        }

        public GameMessage(string method, byte[] param) {
            this.method = method;
            this.param = param;
            this.id = iterator++;
            this.time = 0.0f;
        }
    }

    public static PhotonGameNetwork instance;
    public PlayerProfil playerProfil;

    /// <summary>
    /// Messages this client sent with an id, whether acked or not; cleared by CleanUpRPC.
    /// </summary>
    public List<GameMessage> sentMessage = new List<GameMessage>();
    /// <summary>
    /// Ids already applied on this client, which AlreadyReceived uses to drop resends.
    /// </summary>
    public List<int> receivedMessage = new List<int>();
    /// <summary>
    /// Seconds an unacknowledged message waits before it is resent.
    /// </summary>
    private float _ttl = 5.0f;

    private FighterInfo _fighterInfo;

    /// <summary>
    /// In PVE the opponent is read again from MonstersManager on each access, so it follows the
    /// current monster. Otherwise it is the profile set by ReceiveOpponentProfil.
    /// </summary>
    public FighterInfo OpponentFighterInfo {
        get {
            if (GameMode.FightMode == GameMode.Mode.PVE) {
                _opponentFighterInfo = MonstersManager.instance.GetCurrentMonsterInfo();
            }
            return _opponentFighterInfo;
        } 
    }

    /// <summary>
    /// In PVE the local fighter lives on MonstersManager, where SetFighterInfo stores it; otherwise
    /// the backing field is used.
    /// </summary>
    public FighterInfo FighterInfo {
        get {
            if (GameMode.FightMode == GameMode.Mode.PVE) {
                _fighterInfo = MonstersManager.instance.playerInfo;
            }
            return _fighterInfo;
        }
    }

    private FighterInfo _opponentFighterInfo;

    public float timeout;
    private Coroutine _revengeCoroutine;
    private bool _askedRevenge;

    public PhotonView networkRPC;

    /// <summary>
    /// The first object becomes the persistent instance and later copies destroy themselves. When
    /// no PhotonView is assigned, the one on this object is used, and every RPC goes through it.
    /// </summary>
    private void Awake() {
        if (instance != null)
            Destroy(gameObject);
        else {
            instance = this;
            DontDestroyOnLoad(gameObject);
            tag = "Destroy-Zone";

            if (networkRPC == null) {
                networkRPC = GetComponent<PhotonView>();
            }
        }
    }

    private bool _checkAck;

    private void Start() {
        _checkAck = true;
        StartCoroutine(UpdateAcknowledge());
    }

    /// <summary>
    /// Every 0.125 s this adds the time since the last pass to each message's age, e.g. a pass
    /// after 0.15 s adds 0.15. lastPass is also updated while the room is disconnected, so that
    /// time is not counted and nothing is resent then. A message older than _ttl is resent with the
    /// same id and its age restarts at 0, so it is retried every five seconds until acked.
    /// </summary>
    public IEnumerator UpdateAcknowledge() {
        float lastPass = Time.time;
        while (_checkAck) {
            try {
                if (PhotonConnectionManager.IsRoomConnected()) {
                    for (int i = 0; i < sentMessage.Count; i++) {
                        sentMessage[i].time += Time.time - lastPass;
                        if (!sentMessage[i].Acked && sentMessage[i].time > _ttl) {
                            networkRPC.RPC(sentMessage[i].method, PhotonTargets.Others, sentMessage[i].param, sentMessage[i].id);
                            Debug.Log("NetworkRPC::UpdateAcknowledge : Re-Send id " + sentMessage[i].id);
                            sentMessage[i].time = 0.0f;
                        }
                    }
                }
            }
            catch(System.Exception e) {
                Debug.LogError(e.Message + "\n" + e.StackTrace);
            }

            lastPass = Time.time;
            yield return new WaitForSeconds(0.125f);
        }
    }

    private void OnDestroy() {
        // A copy that destroys itself in Awake leaves the live one's instance and message ids.
        if (instance != this)
            return;
        instance = null;
        CleanUpRPC();
        playerProfil = null;
    }

    /// <summary>
    /// New ids restart at 0. A peer that still holds old ids in receivedMessage would therefore
    /// drop new messages as repeats.
    /// </summary>
    public void CleanUpRPC() {
        _fighterInfo = null;
        _opponentFighterInfo = null;
        GameMessage.iterator = 0;
        sentMessage.Clear();
        receivedMessage.Clear();
    }

    /// <summary>
    /// Runs action once after the delay unless the coroutine is stopped first; the revenge code
    /// keeps it in _revengeCoroutine so it can be stopped.
    /// </summary>
    private IEnumerator TimeOut(float seconds, System.Action action) {
        yield return new WaitForSeconds(seconds);
        if (action != null) {
            action();
        }
    }

    #region Send/Receive Profil

    /// <summary>
    /// In PVE the profile goes to MonstersManager.playerInfo, where FighterInfo and
    /// LoadMonstersData read it; otherwise it is kept for SendProfil().
    /// </summary>
    public void SetFighterInfo(UserSpirit userSpirit, Spirit spirit, int jinraiSlot1, int jinraiSlot2, int jinraiSlot3, UserEquipment weapon, UserEquipment shield) {
        if (GameMode.FightMode == GameMode.Mode.PVE) {
            MonstersManager.instance.playerInfo = new FighterInfo(playerProfil.user, userSpirit, jinraiSlot1, jinraiSlot2, jinraiSlot3, weapon, shield);
        }
        else {
            _fighterInfo = new FighterInfo(playerProfil.user, userSpirit, jinraiSlot1, jinraiSlot2, jinraiSlot3, weapon, shield);
        }
    }

    public void SendProfil() {
        SendProfil(_fighterInfo);
    }

    public void SendProfil(UserSpirit userSpirit, Spirit spirit, int jinraiSlot1, int jinraiSlot2, int jinraiSlot3, bool IA = false) {
        SendProfil(new FighterInfo(playerProfil.user, userSpirit, jinraiSlot1, jinraiSlot2, jinraiSlot3, null, null), IA);
    }

    public void AskForSendProfil() {
        networkRPC.RPC("ReceiveAskForSendProfil", PhotonTargets.Others);
    }

    /// <summary>
    /// With IA set, the serialized profile goes through ReceiveOpponentProfil locally, the same
    /// path a remote profile takes, so the bot becomes the opponent.
    /// </summary>
    public void SendProfil(FighterInfo fighter, bool IA = false) {
        if (IA) {
            ReceiveOpponentProfil(ObjectSerializer.ObjectToByteArray(new FighterStruct(fighter)));
        }
        else {
            networkRPC.RPC("ReceiveOpponentProfil", PhotonTargets.Others, ObjectSerializer.ObjectToByteArray(new FighterStruct(fighter)));
        }
    }

    #endregion

    /// <summary>
    /// With a started bot there is no other client to answer, so the ready signal is applied here.
    /// </summary>
    public void SendReadyToFight() {
        if (IALogic.BaseBot.baseInstance != null && IALogic.BaseBot.baseInstance.Started) {
            ReceiveReadyToFight(true);
            
        }
        else
            networkRPC.RPC("ReceiveReadyToFight", PhotonTargets.Others, true);
    }

	public void SendReadyChanged(bool ready, bool IA = false) {
        if (IA) {
			ReceiveReadyChanged(ready);
        }
        else
            networkRPC.RPC("ReceiveReadyChanged", PhotonTargets.Others, ready);
	}

	public void SendSymbolFightAndStats(int fightSlot, bool IA = false) {
		SymFightStatsNetwork symStat;
		symStat = new SymFightStatsNetwork {
			symbolsFights = FightSystem.instance.ConvertForNetwork(fightSlot),
			statMod = GameManager.instance.statsManager._modifierStats[0]
		};
		SendSymbolFightAndStats(symStat, IA);
	}

	/// <summary>
	/// Three paths. A started bot receives the data directly unless IA is set. With IA the data is
	/// applied locally as the opponent's, with id 0. Otherwise the serialized data is recorded in
	/// sentMessage before the RPC, so UpdateAcknowledge can resend it with the same id.
	/// </summary>
	public void SendSymbolFightAndStats(SymFightStatsNetwork symStatNetwork, bool IA = false) { 
        if (IALogic.BaseBot.baseInstance != null && IALogic.BaseBot.baseInstance.Started && !IA) {
			IALogic.BaseBot.baseInstance.ReceiveSymbolFightAndStats(symStatNetwork);

        }
        else if (IA) {
			ReceiveSymbolFightAndStats(ObjectSerializer.ObjectToByteArray(symStatNetwork), 0);
		}
        else {
			byte[] data = symStatNetwork.ObjectToByteArray();
			GameMessage message = new GameMessage("ReceiveSymbolFightAndStats", data);
            sentMessage.Add(message);
            networkRPC.RPC("ReceiveSymbolFightAndStats", PhotonTargets.Others, data, message.id);
         }
	}

    /// <summary>
    /// Against a started bot no request is sent; a refusal arrives after a random 1 to 3 s.
    /// Otherwise the request goes out, and a refusal is assumed if no answer comes within timeout
    /// seconds. ReceiveRevengeAnwser stops that timer.
    /// </summary>
    public void SendRevengeRequest() {
        if (IALogic.BaseBot.baseInstance != null && IALogic.BaseBot.baseInstance.Started) {
            _askedRevenge = true;
            _revengeCoroutine = StartCoroutine(TimeOut(Random.Range(1.0f, 3.0f), () => {
                ReceiveRevengeAnwser(false);
            }));
        }
        else {
            networkRPC.RPC("ReceiveRevengeRequest", PhotonTargets.Others, playerProfil.user.userName);
            _askedRevenge = true;
            _revengeCoroutine = StartCoroutine(TimeOut(timeout, () => {
                ReceiveRevengeAnwser(false);
            }));
        }
    }

    /// <summary>
    /// Stops any pending timer first, so it cannot deliver a late refusal after this answer.
    /// </summary>
    public void SendRevengeAnwser(bool isYes, object userState = null) {
        if (_revengeCoroutine != null) {
            StopCoroutine(_revengeCoroutine);
            _revengeCoroutine = null;
        }
        
        networkRPC.RPC("ReceiveRevengeAnwser", PhotonTargets.Others, isYes);
        if (isYes)
            FightOptions.instance.ReceiveRevenge(isYes);
        
	}

	public void SendSymbol(Symbol.SymbolType symbol, Symbol.SymbolType jinrai, bool IA = false) {
		// Both enum values are packed as single bytes, symbol first, in the order ReceiveSymbol
		// reads them.
		byte[] data = new byte[]{ (byte)symbol, (byte)jinrai };
		if (IALogic.BaseBot.baseInstance != null && IALogic.BaseBot.baseInstance.Started && !IA) {
			IALogic.BaseBot.baseInstance.ReceiveSymbol(symbol, jinrai != Symbol.SymbolType.None);

		}
		else if (IA) {
			ReceiveSymbol(data, 0);
		}
		else {
			GameMessage message = new GameMessage("ReceiveSymbol", data);
            sentMessage.Add(message);
            networkRPC.RPC("ReceiveSymbol", PhotonTargets.Others, data, message.id);
		}
	}

    public void SendBonusPassiveID(int passiveID, bool IA = false) {
        if (IA) {
            ReceiveBonusPassiveID(passiveID);
        }
        else
            networkRPC.RPC("ReceiveBonusPassiveID", PhotonTargets.Others, passiveID);
    }

	public void SendDrawGameplayGesture(DrawGameplayManager.GestureResult gestureResult, bool IA = false) {
		if (IALogic.BaseBot.baseInstance != null && IALogic.BaseBot.baseInstance.Started && !IA) {
			IALogic.BaseBot.baseInstance.ReceiveDrawGameplayGesture();

		}
		else if (IA) {
			ReceiveDrawGameplayGesture(gestureResult.ObjectToByteArray(), 0);
		}
		else {
			byte[] data = gestureResult.ObjectToByteArray();
			GameMessage message = new GameMessage("ReceiveDrawGameplayGesture", data);
            sentMessage.Add(message);
            networkRPC.RPC("ReceiveDrawGameplayGesture", PhotonTargets.Others, data, message.id);
        }
	}

	public void SendP4Talks(int sentenceID) {
		networkRPC.RPC("ReceiveP4Talks", PhotonTargets.Others, sentenceID);
	}

	#region Receive
	[PunRPC]
	public void ReceiveSymbol(byte[] receivedData, int id) {
        if (AlreadyReceived(id)) return;
        // Byte 0 is the symbol and byte 1 the jinrai. The remote player's symbol is applied to
        // Player2.
        Symbol.SymbolType symbol = (Symbol.SymbolType)receivedData[0];
        Symbol.SymbolType jinrai = (Symbol.SymbolType)receivedData[1];
        FightSystem.instance.SetSymbol(symbol, jinrai, Player.Player2);
        if (IALogic.BaseBot.baseInstance != null && !IALogic.BaseBot.baseInstance.Started) {
            networkRPC.RPC("ReceiveAck", PhotonTargets.Others, id);
            receivedMessage.Add(id);
        }
    }

    [PunRPC]
    public void ReceiveRevengeRequest(string playerName) {
        Scene scene = SceneManager.GetActiveScene();

        // If this player has already asked for revenge, both sides agree and the answer is yes at
        // once. With no EnergyMgr or with empty energy it is no. Otherwise a popup asks the
        // player, and when timeout runs out the popup is hidden and the revenge button disabled.
        if (scene.name == "Phase4") {
            if (_askedRevenge) {
                SendRevengeAnwser(true);
            }
            else if (EnergyMgr.instance == null || (EnergyMgr.instance != null && EnergyMgr.instance.Empty)) {
                SendRevengeAnwser(false);
            }
            else {
                PopUpYesNo popup = PopUpManager.Instance.Show(PopUpManager.PopUpType.YesNo, playerName + TranslationManager.GetTranslationStatic("RevengeMessage", "Phase4"), TranslationManager.GetTranslationStatic("RevengeTitle", "Phase4")) as PopUpYesNo;
                popup.OnClickedHandler += SendRevengeAnwser;
                _revengeCoroutine = StartCoroutine(TimeOut(timeout, () => {
                    if (FightOptions.instance != null)
                        FightOptions.instance.revengeButton.interactable = false;
                    popup.Hide();
                }));
            }
        }
        else {
            StartCoroutine(ReceiveRevengeRequestLate(playerName));
        }
    }

    /// <summary>
    /// Polls every 0.2 s until Phase4 is active, then handles the request as if it had just
    /// arrived.
    /// </summary>
    IEnumerator ReceiveRevengeRequestLate(string playerName) {
        while(SceneManager.GetActiveScene().name != "Phase4") {
            yield return new WaitForSeconds(0.2f);
        }

        ReceiveRevengeRequest(playerName);
    }

    [PunRPC]
    public void ReceiveRevengeAnwser(bool isYes) {
        // Clears the asked flag and stops the pending timer, so a later request from the other
        // player shows a popup again.
        _askedRevenge = false;
        FightOptions.instance.ReceiveRevenge(isYes);
        if (_revengeCoroutine != null) {
            StopCoroutine(_revengeCoroutine);
            _revengeCoroutine = null;
        }
    }

    [PunRPC]
    public void ReceiveOpponentProfil(byte[] profilByte) {
        // The payload is the serialized FighterStruct built by SendProfil. The stored gcmID is
        // passed on to the connection manager.
        FighterStruct fighter = profilByte.ByteArrayToObject() as FighterStruct;
        _opponentFighterInfo = new FighterInfo(fighter);
        Player2Mgr.instance.Connector_OnJoined(_opponentFighterInfo);

        PhotonConnectionManager.SetRemoteGCMID(fighter.gcmID);
    }

    [PunRPC]
    public void ReceiveReadyToFight(bool ready) {
        if (Player2Mgr.instance != null) {
            Player2Mgr.instance.SetReady();
        }
    }

    [PunRPC]
    public void ReceiveReadyChanged(bool ready) {
        Phase0Manager.instance.SetReady(ready, Player.Player2);
    }

	[PunRPC]
	public void ReceiveSymbolFightAndStats(byte[] symFightStatsByte, int id) {
        if (AlreadyReceived(id)) return;
		SymFightStatsNetwork symFightStats = symFightStatsByte.ByteArrayToObject() as SymFightStatsNetwork;
		// A payload that does not deserialize to SymFightStatsNetwork is not applied, but its id
		// still goes through the ack step below.
		if (symFightStats != null) {
			if (FightSystem.instance != null) {
				FightSystem.instance.ReceiveOpponentFight(FightSystem.instance.ConvertForGame(symFightStats.symbolsFights), symFightStats.symbolsFights.successReact, symFightStats.symbolsFights.categoryReact);
			}
            GameManager.instance.statsManager.InsertStatP2(symFightStats.statMod);
		}

        if (IALogic.BaseBot.baseInstance != null && !IALogic.BaseBot.baseInstance.Started) {
            networkRPC.RPC("ReceiveAck", PhotonTargets.Others, id);
            receivedMessage.Add(id);
        }
    }

    [PunRPC]
    public void ReceiveBonusPassiveID(int passiveID) {
        if (Player2Mgr.instance != null) {
            Player2Mgr.instance.player2.user.passiveId = passiveID;
        }
        if (FightOptions.instance != null) {
            FightOptions.instance.bonusManager.OnOpponentPassiveIDReceived();
        }
    }

	[PunRPC]
	public void ReceiveDrawGameplayGesture(byte[] data, int id) {
        if (AlreadyReceived(id)) return;
		DrawGameplayManager.GestureResult gestureResult = data.ByteArrayToObject() as DrawGameplayManager.GestureResult;
		DrawGameplayManager.OnReceiveGestureStatic(gestureResult);

        if (IALogic.BaseBot.baseInstance != null && !IALogic.BaseBot.baseInstance.Started) {
            networkRPC.RPC("ReceiveAck", PhotonTargets.Others, id);
            receivedMessage.Add(id);
        }
	}

	[PunRPC]
	public void ReceiveP4Talks(int sentenceID) {
		// While P4TalkManager refuses the sentence, it is retried every 0.5 s until accepted.
		if (!P4TalkManager.OnReceiveSentenceRPC(sentenceID)) {
			StartCoroutine(ReceiveSentenceRPC(sentenceID));
		}
	}

	IEnumerator ReceiveSentenceRPC(int sentenceID) {
		yield return new WaitForSeconds(0.5f);

		ReceiveP4Talks(sentenceID);
	}

    /// <summary>
    /// Answers the peer's request by building this player's profile from the selected spirit and
    /// its weapon and shield, then sending it back. Any failure shows an error popup, and closing
    /// it returns to the main menu's arena.
    /// </summary>
    [PunRPC]
    public void ReceiveAskForSendProfil() {
        try {
            playerProfil = GameManager.instance.playerProfil;
            UserSpirit userSpirit = GameManager.instance.userSpirits.GetFromId(playerProfil.user.spiritId);
            Spirit spirit = GameManager.instance.spirits.GetFromId(userSpirit.spiritId);
            UserEquipment weapon = GameManager.instance.userWeapons.GetFromId(userSpirit.WeaponId);
            UserEquipment shield = GameManager.instance.userShields.GetFromId(userSpirit.ShieldId);

            SetFighterInfo(userSpirit, spirit, userSpirit.jinraiIdSlot1, userSpirit.jinraiIdSlot2, userSpirit.jinraiIdSlot3, weapon, shield);

            SendProfil();
        }
        catch (System.Exception) {
            PopUpInfo popup = PopUpManager.Instance.Show(PopUpManager.PopUpType.Information, TranslationManager.GetTranslationStatic("SendProfilError", "Errors"), TranslationManager.GetTranslationStatic("NetworkErrorTitle", "Errors")) as PopUpInfo;
            popup.SetCloseCallBack(OnClosedPopUpError);
        }
    }

    private void OnClosedPopUpError() {
        SmoothSceneLoader.SwitchToScene("Main Menu", (o) => {
            MenusNavigator.ChangeStateForceSync(MenuHolder.Menus.Arena);
            PhasePre0Manager.OpenAsUsual();
        });
    }

    public void SendTest() {
        networkRPC.RPC("ReceiveTest", PhotonTargets.Others);
    }

    [PunRPC]
    public void ReceiveTest() {
        Debug.Log("ok");
    }

    /// <summary>
    /// A message resent because its ack was lost is acked again, not applied twice.
    /// </summary>
    private bool AlreadyReceived(int id) {
        // Returns false for a new id without recording it; the caller records the id after
        // applying the message.
        if (!receivedMessage.Contains(id))
            return false;
        networkRPC.RPC("ReceiveAck", PhotonTargets.Others, id);
        return true;
    }

    [PunRPC]
    public void ReceiveAck(int id) {
        Debug.Log("ack received id : " + id);
        // An id missing from sentMessage, e.g. after CleanUpRPC, is only logged.
        GameMessage message = sentMessage.Find((m) => { return m.id == id; });
        if (message != null) {
            message.Acked = true;
        }
        else {
            Debug.LogWarning("message not found id : " + id);
        }
    }
	#endregion
}
