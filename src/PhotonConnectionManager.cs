/*
 * Keeps one Photon (PUN) client alive across scenes and moves a two-player room through
 * matchmaking, invitations, disconnection and rejoin. Static entry points such as StartMatchmaking
 * and StartRoomFromInvitation start coroutines that wait until the client is ready, then join or
 * create a room. PUN callbacks (OnJoinedRoom, OnPhotonRandomJoinFailed, OnPhotonJoinRoomFailed)
 * lead to OnRoomConnected, which fills roomData and sets its State. When the client drops while in
 * a room, OnDisconnectedFromPhoton starts Reconnect and sets _launchTimeOut, so Update runs the
 * timeout check every frame. roomData and the private flags are the state that all these paths
 * share.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.SceneManagement;

public class PhotonConnectionManager : Photon.MonoBehaviour
{
    #region implementationVarAndProp

    /// <summary>
    /// When true, Update starts a connection whenever the client is not connected and
    /// ConnectInUpdate allows it.
    /// </summary>
    public bool AutoConnect = true;

    /// <summary>
    /// First part of the game version string passed to ConnectUsingSettings. Clients only meet
    /// others whose Version and scene build index give the same string.
    /// </summary>
    public byte Version = 1;
    /// <summary>
    /// Guards Update so that ConnectUsingSettings is called only once per drop.
    /// OnDisconnectedFromPhoton sets it again, but only outside a room.
    /// </summary>
    private bool ConnectInUpdate = true;

    /// <summary>
    /// Set by the first Awake and cleared in OnDestroy. Every static method below reads it and logs
    /// an error when it is null.
    /// </summary>
    public static PhotonConnectionManager instance = null;

    private event Action failedConnect;
    public event Action playerDisconnected;
    public event Action playerFinded;

    private Room currentRoom;
    /// <summary>
    /// Set by OnPhotonPlayerDisconnected. In the code shown, only Start resets it to false.
    /// </summary>
    private bool _isRoomCompleted = false;
    private bool _connected;
    /// <summary>
    /// Level bucket width read from the matchmaking settings, used by GetNearestRoundLevel.
    /// </summary>
    private int _RangeLevelMatchMaking;
    /// <summary>
    /// Level passed to JoinRandomRoom, kept so SneakySignIn can search again with it.
    /// </summary>
    private int _lastPlayerLevel;

    public float networkTestTimer = 0f;

    /// <summary>
    /// Set when a join is requested. ExitRoom, MeetIA, a failed room connection and SneakySignIn
    /// clear it.
    /// </summary>
    private bool _forceJoin = false;
    /// <summary>
    /// Once set by MeetIA, OnRoomConnected leaves any room that gets joined and resets roomData.
    /// JoinRandomRoom and JoinRoomFromInvitation clear it again.
    /// </summary>
    private bool _aiAlreadyMeet = false;
    /// <summary>
    /// Keeps WarnDisconnectionInSystemFight, which can run every frame, from opening a second popup
    /// before the first one is closed.
    /// </summary>
    private bool _showingPopup = false;

    /// <summary>
    /// True while a Reconnect coroutine is running, so a repeated disconnect callback does not
    /// start another one. OnJoinedRoom clears it.
    /// </summary>
    private  bool _reconnect = false;
    /// <summary>
    /// True from the moment Reconnect calls JoinRoom until a room is joined or RejoinLater gives
    /// up. While it is set, OnJoinedRoom skips OnRoomConnected and a failed join is retried instead
    /// of reported.
    /// </summary>
    private bool _rejoin = false;
    /// <summary>
    /// Time.time of the first rejoin attempt. RejoinLater measures maxDisconnectionDelay from it.
    /// </summary>
    private float _rejoinStart;
    /// <summary>
    /// Seconds allowed both for rejoin retries and for the timeout checks before the fight is ended
    /// with a popup.
    /// </summary>
    public float maxDisconnectionDelay = 15.0f;
    // Minimal delay between two reconnection attempt i.e. two JoinRoom calls
    public float minDelayBetweenTwoReconnection = 2.0f;
    /// <summary>
    /// Compared with minDelayBetweenTwoReconnection in TryToReconnectToDisconnectedRoom and reset
    /// to 0 there and in QuitToScene.
    /// </summary>
    public float disconnectionTimer = 10.0f;
    /// <summary>
    /// Set after a drop from a room and cleared in OnJoinedRoom. While true, Update calls
    /// StartTimeoutDisconnection every frame.
    /// </summary>
    private bool _launchTimeOut = false;

    /// <summary>
    /// Created means OnRoomConnected accepted the room, Creating means a join is pending, and
    /// Closed is the reset or exited state.
    /// </summary>
    public enum RoomConnectionState {
        Closed,
        Creating,
        Created,
        NetworkDisconnected,
        None
    };

    public enum RoomCreationMode
    {
        FromInvitation,
        FromMatchmaking,
        FromDisconection,
        FromMatchmakingConfirm,
        None
    };

    /// <summary>
    /// Per-room bookkeeping. ResetRoomData returns every field to empty, zero, Closed or None.
    /// </summary>
    public struct RoomData
    {
        public RoomConnectionState State;
        public RoomCreationMode CreationMode;
        public string LocalParticipant;
        public string RemoteParticipant;
        public string RemoteGCMID;
        public uint RoomID;
        /// <summary>
        /// Time.time of the last recorded drop. A value of 0 means no drop is recorded, and the
        /// timeout checks rely on that.
        /// </summary>
        public float LastDeconectionTime;
        public float LastMessageReceivedTime;
    };

    public RoomData roomData;
    /// <summary>
    /// Static so it outlives instances. AcceptInvitation sets it, and CleanNetwork and Destroy
    /// clear it.
    /// </summary>
    private static bool _friendDuel;
    public bool FriendDuel
    {
        get { return _friendDuel; }
    }

    public bool Connected
    {
        get { return _connected; }
    }

    public bool IsRoomCompleted
    {
        get { return _isRoomCompleted; }
    }

    #endregion
    #region Photon callBack

    /// <summary>
    /// A duplicate destroys its own GameObject, so the first instance stays the only persistent
    /// one. The lines after the if still run for the duplicate.
    /// </summary>
    void Awake()
    {
        // Singleton instance. Makes this one persistent across scenes.
        if (instance != null)
        {
            GameObject.Destroy(this.gameObject);
        }
        else
        {
            instance = this;

            GameObject.DontDestroyOnLoad(this.gameObject);
        }

        _connected = false;
        // Keeps the device screen from sleeping while the game waits for network events.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    public virtual void Start()
    {
        // CRC checks let PUN drop corrupted packets. With autoJoinLobby off, the client stays on
        // the master server, where JoinRandomRoom and CreateRoom can still be called.
        PhotonNetwork.CrcCheckEnabled = true;
        PhotonNetwork.autoJoinLobby = false;
        _isRoomCompleted = false;
        ResetRoomData();
    }

    /// <summary>
    /// Only the surviving instance clears the static instance and disconnects; a destroyed
    /// duplicate leaves both to it.
    /// </summary>
    void OnDestroy()
    {
        if (instance != this)
            return;
        // Leaves the room before the static instance and the events are cleared, so nothing is
        // raised on a destroyed object.
        ExitRoom();
        currentRoom = null;
        instance = null;

        failedConnect = null;
        playerDisconnected = null;
        playerFinded = null;
        _rejoin = false;

        // In case of unexpected destruction (app closed), we make sure the quit the room and disconnect
        PhotonNetwork.LeaveLobby();
        PhotonNetwork.Disconnect();
    }

    public void Quit()
    {
        // Unlike OnDestroy, this keeps the instance and its event subscribers, so the manager can
        // connect again later.
        ExitRoom();

        PhotonNetwork.LeaveLobby();
        PhotonNetwork.Disconnect();
    }

    // Update is called once per frame
    public virtual void Update()
    {
        // we check if the connection was forfeited and try to connect again.
        if (ConnectInUpdate && AutoConnect && !PhotonNetwork.connected)
        {
            Debug.Log("Update() was called by Unity. Scene is loaded. Let's connect to the Photon Master Server. Calling: PhotonNetwork.ConnectUsingSettings();");

            // Connecting is attempted once, until OnDisconnectedFromPhoton sets the flag back out
            // of a room. The game version string is built from Version and the scene build index,
            // and clients with different strings are kept apart by Photon.
            ConnectInUpdate = false;
            // For example, Version 1 in a scene with build index 3 gives the version string "1.3".
            PhotonNetwork.ConnectUsingSettings(String.Format("{0}.{1}", Version, SceneManagerHelper.ActiveSceneBuildIndex));
        }

        // Set by OnDisconnectedFromPhoton. From then on, the timeout logic runs every frame until
        // OnJoinedRoom clears the flag.
        if(_launchTimeOut)
        {
            StartTimeoutDisconnection();
        }
    }

    /// <summary>
    /// Calling this with no room only clears _forceJoin. Setting State to Closed right away means a
    /// later failure callback finds the room already Closed and OnRoomConnected reports nothing.
    /// </summary>
    public void ExitRoom()
    {
        _forceJoin = false;

        if (currentRoom != null) {
            PhotonNetwork.LeaveRoom();

            roomData.State = RoomConnectionState.Closed;
            currentRoom =null;
        }
    }

    #endregion

    /// <summary>
    /// Gathers the local user's spirit, its three jinrai slots and its current weapon and shield
    /// from the game singletons, and hands them to PhotonGameNetwork.SetFighterInfo.
    /// </summary>
    public void SetProfil()
    {
        UserNetwork user = PhotonGameNetwork.instance.playerProfil.user;
        UserSpirit userSpirit = SpiritBank.instance.GetUserSpirit(user);

        PhotonGameNetwork.instance.SetFighterInfo(userSpirit, SpiritBank.instance.GetSpirit(user),
            userSpirit.jinraiIdSlot1, userSpirit.jinraiIdSlot2, userSpirit.jinraiIdSlot3,
            GameManager.instance.userWeapons.GetCurrent(EquipmentType.Weapon, userSpirit),
            GameManager.instance.userShields.GetCurrent(EquipmentType.Shield, userSpirit));
    }

    /// <summary>
    /// The loop body runs once: it exits the room, marks the search as canceled, then waits 0.5 s
    /// before the coroutine ends.
    /// </summary>
    public System.Collections.IEnumerator CancelSearch()
    {
        var IfCanceled = false; //value that determine if player is still searching
        while (IfCanceled == false)
        {
            ExitRoom();
            IfCanceled = true;

            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// Switches the player to a computer opponent. StopAllCoroutines ends any pending
    /// JoinRandomRoom, Reconnect or RejoinLater on this object, and _aiAlreadyMeet makes any join
    /// that still completes leave at once.
    /// </summary>
    public void MeetIA(Action onMeet)
    {
        _aiAlreadyMeet  = true;
        _forceJoin      = false;
        this.StopAllCoroutines();

        if (onMeet != null)
            onMeet();

        // The callback runs first, then the playerFinded event is raised.
        playerFinded();
    }

    public virtual void OnConnectedToMaster()
    {
        Debug.Log("OnConnectedToMaster()");
    }

    public virtual void OnJoinedLobby()
    {
        Debug.Log("OnJoinedLobby()");
    }

    /// <summary>
    /// Reached when JoinRandomRoom finds no open room with the same variant. This client then
    /// creates one that later searchers can match.
    /// </summary>
    public virtual void OnPhotonRandomJoinFailed()
    {
        if (currentRoom == null)
        {
            Debug.Log("OnPhotonRandomJoinFailed() was called by PUN. No random room available, so we create one. Calling: PhotonNetwork.CreateRoom(null, new RoomOptions() {maxPlayers = 4}, null);");
            // Computes the variant the same way JoinRandomRoom does, so the created room carries
            // the value that other clients filter on.
            _RangeLevelMatchMaking = (int)GameManager.instance.gameSettings.GetSettingFromType("MatchmakingGameSettings").GetSettingValue(MatchmakingGameSettings.SettingsRef.PlayerLevelRange.ToString());

            int playerLevel = ILvlCalculator.GetPlayerILvl(GameManager.instance);

            int Variant = GetNearestRoundLevel(playerLevel, _RangeLevelMatchMaking);

            RoomOptions CustomRoom = new RoomOptions();
            // Listing "variant" as a lobby property exposes it to the JoinRandomRoom filter.
            // Without it, the expected properties could never match this room.
            CustomRoom.CustomRoomPropertiesForLobby = new string[] { "variant" };
            CustomRoom.CustomRoomProperties = new ExitGames.Client.Photon.Hashtable();
            CustomRoom.CustomRoomProperties.Add("variant", Variant);
            CustomRoom.MaxPlayers = 2;

            Debug.Log("*** VARIANT *** :" + Variant);
            // A null name lets the server pick one. Success arrives through OnJoinedRoom.
            PhotonNetwork.CreateRoom(null, CustomRoom, null);
        }
    }

    public virtual void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        Debug.LogError("Cause: " + cause);
    }

    public void OnJoinedRoom()
    {
        Debug.Log("OnJoinedRoom() called by PUN. Now this client is in a room. From here on, your game would be running. For reference, all callbacks are listed in enum: PhotonNetworkingMessage");
        // Stored so that ExitRoom, OnDisconnectedFromPhoton and Reconnect can find the room later.
        currentRoom = PhotonNetwork.room;
        _launchTimeOut = false;

        // A room that is already Created, or a rejoin, is the same fight resumed, so
        // OnRoomConnected is skipped and roomData stays as it was.
        if (roomData.State != RoomConnectionState.Created && !_rejoin)
        {
            OnRoomConnected(true);
        }

        // Ends both the rejoin and the reconnect cycle, so a later drop can start a new Reconnect.
        _rejoin = false;
        _reconnect = false;
    }

    /// <summary>
    /// A failed rejoin tries JoinRoom again with the same name minDelayBetweenTwoReconnection
    /// later, until maxDisconnectionDelay has passed since the first try.
    /// </summary>
    public void OnPhotonJoinRoomFailed(object[] codeAndMsg)
    {
        Debug.Log("OnJoinedRoomFailed()");
        //check if player was rejoining, if he does create a new room with the same name information to connect again
        if (!_rejoin)
        {
            // Outside a rejoin, the failure goes to OnRoomConnected, which closes roomData and
            // raises failedConnect.
            OnRoomConnected(false);
        }
        else
            StartCoroutine(RejoinLater());
    }

    /// <summary>
    /// The rejoin ends here when it is over (a room joined), the room was exited meanwhile, or
    /// maxDisconnectionDelay has passed.
    /// </summary>
    private System.Collections.IEnumerator RejoinLater()
    {
        yield return new WaitForSeconds(minDelayBetweenTwoReconnection);
        // The condition is evaluated again after the wait. For example, with a start at t=100 and
        // a 15 s limit, a check at t=116 stops the retries and leaves _rejoin false.
        _rejoin = _rejoin && currentRoom != null && Time.time - _rejoinStart < maxDisconnectionDelay;
        if (_rejoin)
        {
            PhotonNetwork.JoinRoom(currentRoom.name);
        }
    }

    #region PhotonConnection

    //method called while a client is connected
    public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        // The profile is sent only when the other player arrives, and only in "Phase0".
        // OnRoomConnected covers the case where the other player was already in the room.
        if (newPlayer != PhotonNetwork.player)
        {
            if (SceneManager.GetActiveScene().name == "Phase0")
            {
                PhotonGameNetwork.instance.SendProfil();
            }
        }
    }

    #endregion
    //method called while room is ready to launch
    public void OnRoomConnected(bool success)
    {
        // In the code shown, this is called from OnJoinedRoom with true and from
        // OnPhotonJoinRoomFailed with false.
        Debug.Log("****OnRoomConnected***** : " + success);

        // A room joined after MeetIA is left and forgotten, and no failure is reported.
        if (_aiAlreadyMeet)
        {
            Debug.Log("PhotonConnectionManager::OnRoomConnected : AI Already met");
            ExitRoom();
            ResetRoomData();
            return;
        }

        if (success)
        {
            roomData.LocalParticipant = PhotonNetwork.player.userId;

            PhotonPlayer[] photonPlayers = PhotonNetwork.playerList;
            // With a single player in the room, RemoteParticipant stays empty. With two, it is
            // whichever entry does not match the local userId.
            if (photonPlayers.Length >= 2)
            {
                roomData.RemoteParticipant = (photonPlayers[0].userId == roomData.LocalParticipant) ? photonPlayers[1].userId : photonPlayers[0].userId;
            }

            if (roomData.CreationMode == RoomCreationMode.FromMatchmaking || roomData.CreationMode == RoomCreationMode.FromInvitation)
            {
                roomData.State = RoomConnectionState.Created;
                // If this client created or joined an empty room, it waits for
                // OnPhotonPlayerConnected to send the profile.
                if (currentRoom.playerCount > 1)
                {
                    PhotonGameNetwork.instance.SendProfil();
                }
            }
            else if (roomData.CreationMode == RoomCreationMode.FromDisconection)
            {
                roomData.State = RoomConnectionState.Created;
            }
            // A successful connection erases any earlier drop time, so the timeout checks start
            // from zero.
            roomData.LastDeconectionTime = 0.0f;
        }

        // If room connection has failed ...
        else if (roomData.State != RoomConnectionState.Closed)
        {
            if (roomData.CreationMode == RoomCreationMode.FromMatchmaking || roomData.CreationMode == RoomCreationMode.FromInvitation)
            {
                _forceJoin = false;
            }

            if (failedConnect != null)
            {
                failedConnect();
            }

            _connected = false;
            roomData.State = RoomConnectionState.Closed;

            // Only a room requested for disconnection handling sends the player back to "Phase0",
            // and only when the failure happens during the fight scene.
            bool haveToQuit = SceneManager.GetActiveScene().name == "SystemFight";
            // If the room creation was asked by the game (for disconnection handling), we quit the current fight
            if (roomData.CreationMode == RoomCreationMode.FromDisconection && haveToQuit)
            {
                QuitToMachmaking();
            }
        }
    }

    //if the local player left the room
    public virtual void OnLeftRoom()
    {
        // Only a room that reached Created records a drop time. StartTimeoutDisconnection and
        // HandleDisconection compare that time with maxDisconnectionDelay.
        if (roomData.State == RoomConnectionState.Created)
        {
            roomData.LastDeconectionTime = Time.time;
        }
        Debug.Log("We have left the room.");
    }


    #region RoomManagement

    /// <summary>
    /// Started by StartMatchmaking. It resets roomData to Creating and FromMatchmaking, waits for
    /// the client, then tries to join a room with the same level variant. Failure continues in
    /// OnPhotonRandomJoinFailed.
    /// </summary>
    private System.Collections.IEnumerator JoinRandomRoom(int playerLvl)
    {
        _forceJoin = true;
        ExitRoom();
        _aiAlreadyMeet = false;

        ResetRoomData();
        roomData.CreationMode = RoomCreationMode.FromMatchmaking;
        roomData.State = RoomConnectionState.Creating;

        _lastPlayerLevel = playerLvl;

        // The variant comes from the level reported by ILvlCalculator. playerLvl is only stored
        // for SneakySignIn.
        _RangeLevelMatchMaking = (int)GameManager.instance.gameSettings.GetSettingFromType("MatchmakingGameSettings").GetSettingValue(MatchmakingGameSettings.SettingsRef.PlayerLevelRange.ToString());

        int playerLevel = ILvlCalculator.GetPlayerILvl(GameManager.instance);

        int Variant = GetNearestRoundLevel(playerLevel, _RangeLevelMatchMaking);

        var customProp = new ExitGames.Client.Photon.Hashtable();
        customProp.Add("variant", Variant);

        // The client is polled every 0.125 s. The coroutine waits as long as the client is not
        // ready.
        while (!PhotonNetwork.connectedAndReady)
        {
            yield return new WaitForSeconds(0.125f);
        }
        Debug.Log("Connected and ready : " + PhotonNetwork.connectedAndReady);

        Debug.Log("*** VARIANT *** :" + Variant);
        // An expected player count of 0 accepts any room size. FillRoom prefers rooms that already
        // have players. Only rooms whose "variant" equals this one are candidates.
        PhotonNetwork.JoinRandomRoom(customProp, 0, MatchmakingMode.FillRoom, null, string.Empty); //Join an available room with same variant

        yield return null;
    }

    /// <summary>
    /// Host and guest both call JoinOrCreateRoom with the host ID as the room name. Whichever
    /// arrives first creates the room, and the other joins it.
    /// </summary>
    private System.Collections.IEnumerator JoinRoomFromInvitation(uint hostID) {
        _forceJoin = true;

        if (currentRoom != null) {
            ExitRoom();
        }
        _aiAlreadyMeet = false;

        ResetRoomData();
        roomData.CreationMode = RoomCreationMode.FromInvitation;
        roomData.State = RoomConnectionState.Creating;

        while (!PhotonNetwork.connectedAndReady) {
            yield return new WaitForSeconds(0.125f);
        }

        PhotonNetwork.JoinOrCreateRoom(hostID.ToString(), null, null);

        yield return null;
    }

    /// <summary>
    /// Joins or creates the room named after RoomID. It aborts without a change to roomData if the
    /// client is not in the Connected state.
    /// </summary>
    private void JoinSpecificRoom(uint RoomID)
    {
        if (PhotonNetwork.connectionState != ConnectionState.Connected)
        {
            Debug.LogError("PhotonConnectionManager::JoinRoomFromInvitation :  room creation aborted.");
            return;
        }

        ExitRoom();
        roomData.State = RoomConnectionState.Creating;

        Debug.LogError("PhotonConnectionManager::JoinSpecificRoom : Join Room ID = " + RoomID);
        PhotonNetwork.JoinOrCreateRoom(RoomID.ToString(), null, null);
    }
    #endregion

    #region Diconnection

    /// <summary>
    /// Outside "Phase0" and "Phase4", the room is kept and the drop time recorded, so the fight's
    /// timeout logic can react. In those two scenes, the room is left right away.
    /// </summary>
    public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        Debug.Log("Player Disconnected : ");
        _isRoomCompleted = true;
        if (SceneManager.GetActiveScene().name != "Phase0" && SceneManager.GetActiveScene().name != "Phase4")
        {
            roomData.LastDeconectionTime = Time.time;
            
            if(playerDisconnected != null)
                playerDisconnected();
        }
        else
        {
            if(playerDisconnected != null)
                playerDisconnected();
            ExitRoom();
        }
    }

    public virtual void OnDisconnectedFromPhoton()
    {
        // Only the first drop while in a room starts Reconnect. _reconnect stays true until
        // OnJoinedRoom.
        if (currentRoom != null && !_reconnect)
        {
            _launchTimeOut = true;
            _reconnect = true;
            Debug.Log("Player OnDisconnectedFromPhoton : ");

            StartCoroutine(Reconnect());
        }
        // Out of a room, Update connects again, unless the room was left for the computer.
        else if (currentRoom == null && !_aiAlreadyMeet)
        {
            ConnectInUpdate = true;
        }
    }

    /// <summary>
    /// Calls Reconnect every 0.5 s until the client is ready again, then rejoins the room it was
    /// in, unless that room was exited while it waited.
    /// </summary>
    private System.Collections.IEnumerator Reconnect()
    {
        while (!PhotonNetwork.connectedAndReady)
        {
            PhotonNetwork.Reconnect();
            yield return new WaitForSeconds(0.5f);
        }
        if (PhotonNetwork.connectedAndReady && currentRoom != null)
        {
            _rejoin = true;
            _rejoinStart = Time.time;
            PhotonNetwork.JoinRoom(currentRoom.name);
            Debug.Log("Reconnected to room name : " + currentRoom.name);
        }

    }
    /// <summary>
    /// Runs every frame from Update while _launchTimeOut is set. In the fight scene, a recorded
    /// drop older than maxDisconnectionDelay opens the disconnection popup. For example, a drop at
    /// t=100 and a 15 s limit trigger the popup after t=115.
    /// </summary>
    private void StartTimeoutDisconnection()
    {
        string sceneName = SceneManager.GetActiveScene().name;
        // A Created room, or a disconnection-mode room still Creating, counts as a fight that is
        // under way.
        bool disconnectedDuringFight =
            (roomData.State == RoomConnectionState.Created) ||
            (roomData.CreationMode == RoomCreationMode.FromDisconection && roomData.State == RoomConnectionState.Creating);

        // LastDeconectionTime of 0 means no drop is recorded, so the test is false whatever the
        // time.
        bool disconnectedSinceALongTime =
            roomData.LastDeconectionTime > 0.0f &&
            Time.time - roomData.LastDeconectionTime > maxDisconnectionDelay;

        if(roomData.State == RoomConnectionState.Created && sceneName == "Phase4")
        {
            NetworkTest();
        }else if (sceneName == "SystemFight")
        {
            if (disconnectedDuringFight)
            {
                NetworkTest();

                // timeout ?
                if (disconnectedSinceALongTime)
                {
                    WarnDisconnectionInSystemFight();
                }
            }
            else if (roomData.State == RoomConnectionState.NetworkDisconnected)
            { // message received after a disconnection while the user was on SystemFight scene (end of fight ...)
                WarnDisconnectionInSystemFight();
            }
        }
    }

    /// <summary>
    /// Same checks as StartTimeoutDisconnection, plus two more: message silence longer than
    /// maxDisconnectionDelay, and any recorded drop at all, each trigger the popup in the fight
    /// scene.
    /// </summary>
    public void HandleDisconection()
    {
        string sceneName = SceneManager.GetActiveScene().name;
        bool disconnectedDuringFight =
            (roomData.State == RoomConnectionState.Created) ||
            (roomData.CreationMode == RoomCreationMode.FromDisconection && roomData.State == RoomConnectionState.Creating);

        bool disconnectedSinceALongTime =
            roomData.LastDeconectionTime > 0.0f && 
            Time.time - roomData.LastDeconectionTime > maxDisconnectionDelay;

        if (roomData.State == RoomConnectionState.Created && sceneName == "Phase4")
        {
            NetworkTest();
        }
        else if (sceneName == "SystemFight")
        {
            if (disconnectedDuringFight)
            {
                NetworkTest();

                // LastMessageReceivedTime is 0 after ResetRoomData. Unless something updates it,
                // this part is true once Time.time passes maxDisconnectionDelay.
                bool timeoutDisconnect = disconnectedSinceALongTime || (Time.time - roomData.LastMessageReceivedTime) > maxDisconnectionDelay;
                // timeout ?
                if (timeoutDisconnect)
                {
                    // Force game disconnection
                    WarnDisconnectionInSystemFight();
                }
                else if (roomData.LastDeconectionTime > 0.0f)
                { // message received after a disconnection while the user was on SystemFight scene (end of fight ...)
                    WarnDisconnectionInSystemFight();
                }
            }
            else if (roomData.State == RoomConnectionState.NetworkDisconnected)
            { // message received after a disconnection while the user was on SystemFight scene (end of fight ...)
                WarnDisconnectionInSystemFight();
            }
        }
    }


    /// <summary>
    /// Does nothing unless the room reached Created. With the defaults (10 &gt; 2), the first
    /// unforced call passes and sets the timer to 0. After that, an unforced call passes only once
    /// disconnectionTimer is above minDelayBetweenTwoReconnection again.
    /// </summary>
    public void TryToReconnectToDisconnectedRoom(bool forced = false)
    {
        if (roomData.State != RoomConnectionState.Created)
        {
            return;
        }

        if(forced || disconnectionTimer > minDelayBetweenTwoReconnection)
        {
            disconnectionTimer = 0f;
            // Marks the room as recreated for disconnection, so a later failure in OnRoomConnected
            // can send the player back to "Phase0".
            roomData.CreationMode = RoomCreationMode.FromDisconection;
        }
    }

    private void OnAuthenticateDisconnect(bool success)
    {
        if (success)
        {
            // Joins the room named after roomData.RoomID only after a successful authentication.
            JoinSpecificRoom(roomData.RoomID);
        }
    }

    private void OnDisconectionGCMSignalSent(Exception ex)
    {
        if(ex != null)
        {
            Debug.LogError("PhotonConnectionManager::OnDisconectionGCMSignalSent : Exception caught = " + ex.Message);
        }
    }
    #endregion

    #region Utilities
    /// <summary>
    /// Adds up frame time while the fight waits and sets the counter back to 0 each time it reaches
    /// 8 s, but only while PhotonGameNetwork.instance exists.
    /// </summary>
    void NetworkTest()
    {
        networkTestTimer += Time.deltaTime;

        if (networkTestTimer >= 8.0f && PhotonGameNetwork.instance != null)
        {
            networkTestTimer = 0.0f;
        }
    }

    private void WarnDisconnectionInSystemFight()
    {
        if (_showingPopup)
        {
            return;
        }

        // Pauses the game. Time.time is scaled, so the timeout comparisons stop advancing until
        // the popup callback sets timeScale back to 1.
        Time.timeScale = 0;

        PopUpInfo popup = PopUpManager.Instance.Show(PopUpManager.PopUpType.PlayerDisconnected,
                                                    string.Empty,
                                                    string.Empty,
                                                    "WebServiceCanvas",
                                                    null,
                                                    null,
                                                    true) as PopUpInfo;
        // Closing the popup runs PopUpDisconnectionCallback, which clears _showingPopup and leaves
        // the fight.
        popup.SetCloseCallBack(PopUpDisconnectionCallback);
        _showingPopup = true;
    }

    private void PopUpDisconnectionCallback()
    {
        // timeScale is restored before the scene change, so the next scene does not start paused.
        Time.timeScale = 1;

        if (playerDisconnected != null)
        {
            playerDisconnected();
        }

        _showingPopup = false;

        QuitToScene("Main Menu");
    }

    /// <summary>
    /// Rounds a level to the nearest multiple of _Range, with a remainder of exactly half rounding
    /// down. For example, range 10 gives 23 → 20, 25 → 20 and 27 → 30. _Range must not be 0, or the
    /// modulo throws.
    /// </summary>
    private int GetNearestRoundLevel(int _Level, int _Range)
    {
        int mod = _Level % _Range;
        int NewLevel = 0;

        if (mod <= _Range / 2)
        {
            NewLevel = _Level - mod;
        }
        else
        {
            NewLevel = (_Level - mod) + _Range;
        }

        // GetUnicApplicationNumber returns 0 here, so the variant is just the rounded level.
        NewLevel += GetUnicApplicationNumber();

        return NewLevel;

    }

    public static int GetUnicApplicationNumber()
    {
        return 0;
    }

    /// <summary>
    /// Destroys the fight singletons and nulls their static references, so none of them points at a
    /// destroyed object after the scene change.
    /// </summary>
    public void RageQuitCleanUp()
    {
        if (FighterManager.instance!= null)
        {
            GameObject.Destroy(FighterManager.instance.gameObject);
            FighterManager.instance = null;
        }

        if (FightSystemMusic.instance != null)
        {
            GameObject.Destroy(FightSystemMusic.instance.gameObject);
            FightSystemMusic.instance = null;
        }

        if(Player2Mgr.instance != null)
        {
            GameObject.Destroy(Player2Mgr.instance.gameObject);
            Player2Mgr.instance = null;
        }

        if (IALogic.BaseBot.baseInstance != null)
        {
            GameObject.Destroy(IALogic.BaseBot.baseInstance.gameObject);
            IALogic.BaseBot.baseInstance = null;
        }
    }

    void QuitToMachmaking()
    {
        QuitToScene("Phase0");
    }

    /// <summary>
    /// The order matters: leave the room and reset roomData, destroy the fight singletons, then
    /// destroy this manager and PhotonGameNetwork, whose OnDestroy disconnects from Photon. The
    /// target scene is loaded last.
    /// </summary>
    void QuitToScene(string sceneName)
    {
        disconnectionTimer = 0;
        ExitRoom();
        ResetRoomData();
        RageQuitCleanUp(); 
        Destroy();

        SceneManager.LoadScene(sceneName);
    }

    /// <summary>
    /// If a join was pending, the search is requested again with the last stored level and the
    /// pending flag is cleared.
    /// </summary>
    void SneakySignIn(bool _Success)
    {
        if (_forceJoin)
        {
            JoinRandomRoom(_lastPlayerLevel);
            _forceJoin = false;
        }
    }

    private void ResetRoomData()
    {
        roomData.State = RoomConnectionState.Closed;
        roomData.CreationMode = RoomCreationMode.None;
        roomData.RemoteParticipant = string.Empty;
        roomData.LocalParticipant = string.Empty;
        roomData.RemoteGCMID = string.Empty;
        roomData.RoomID = 0;
        roomData.LastDeconectionTime = 0.0f;
        roomData.LastMessageReceivedTime = 0.0f;
    }
    #endregion

    #region PublicMethod
    /// <summary>
    /// Records the drop time, then leaves through QuitToMachmaking. That path resets roomData and
    /// destroys the manager.
    /// </summary>
    public static void SignalDisconection(bool sendGCMMessageToPeer = false)
    {
        PhotonConnectionManager ins = instance;

        if (ins == null)
        {
            Debug.LogError("PhotonConnectionManager::SignalDisconection : Instance of connection manager is null.");
            return;
        }

        ins.roomData.LastDeconectionTime = Time.time;
        ins.QuitToMachmaking();
    }

    public static string GetRemoteParticipant()
    {
        if (instance == null)
        {
            Debug.LogError("PhotonConnectionManager::GetRemoteParticipant : Instance of connection manager is null.");
            return string.Empty;
        }

        return instance.roomData.RemoteParticipant;
    }

    public static string GetLocalParticipant()
    {
        if (instance == null)
        {
            Debug.LogError("PhotonConnectionManager::GetLocalParticipant : Instance of connection manager is null.");
            return string.Empty;
        }

        return instance.roomData.LocalParticipant;
    }

    /// <summary>
    /// Coroutines run on the instance, so destroying it also ends a search in progress.
    /// </summary>
    public static void StartMatchmaking(int playerLevel)
    {
        PhotonConnectionManager ins = instance;

        if (ins == null)
        {
            Debug.LogError("PhotonConnectionManager::StartMatchmaking : Instance of connection manager is null.");
            return;
        }

        ins.StartCoroutine(ins.JoinRandomRoom(playerLevel));
    }

    public static void StartRoomFromInvitation(uint hostID) {
        PhotonConnectionManager ins = instance;

        if (ins == null)
        {
            Debug.LogError("PhotonConnectionManager::StartRoomFromInvitation : Instance of connection manager is null.");
            return;
        }

        ins.StartCoroutine(ins.JoinRoomFromInvitation(hostID));
    }

    public static bool IsRoomConnected()
    {
        if (instance == null)
        {
            Debug.LogError("PhotonConnectionManager::IsRoomConnected : Instance of connection manager is null.");
            return false;
        }

        // True only after OnRoomConnected succeeded, or after a resumed room kept its Created
        // state.
        return instance.roomData.State == RoomConnectionState.Created;
    }

    public static void SetRemoteGCMID(string gcmID)
    {
        if (instance == null)
        {
            Debug.LogError("PhotonConnectionManager::SetRemoteGCMID : Instance of connection manager is null.");
            return;
        }

        instance.roomData.RemoteGCMID = gcmID;
    }

    /// <summary>
    /// Leaves the room and clears roomData, the network RPCs and the friend-duel flag. Unlike
    /// Destroy, it keeps both managers alive.
    /// </summary>
    public static void CleanNetwork()
    {
        PhotonConnectionManager ins = instance;

        if (ins == null)
        {
            Debug.LogError("PhotonConnectionManager::CleanNetwork : Instance of connection manager is null.");
            return;
        }

        ins.ExitRoom();
        ins.ResetRoomData();

        if (PhotonGameNetwork.instance != null)
        {
            PhotonGameNetwork.instance.CleanUpRPC();
        }

        _friendDuel = false;
    }

    /// <summary>
    /// With no matching friend, only a log entry is written. An invitation from someone else to a
    /// friend who is offline shows an error popup. The player's own request sends BUSY plus the
    /// user ID to the friend when the player is not in "Main Menu". In "Main Menu", it waits 1.5 s
    /// and opens the arena unless the opponent reported busy. Other cases do nothing.
    /// </summary>
    public static System.Collections.IEnumerator AcceptInvitation(int hostID, int friendID = -1, bool ownRequest = false)
    {
        string CurrentScene = SceneManager.GetActiveScene().name;
        FriendsS friend = GameManager.instance.friends.GetFromId(friendID);
        if(friend != null)
        {
            if (!ownRequest && !friend.isConnected)
            {
                PopUpManager.Instance.Show(PopUpManager.PopUpType.Information, TranslationManager.GetTranslationStatic("FriendNotConnected", "Errors"), TranslationManager.GetTranslationStatic("NetworkErrorTitle", "Errors"), string.Empty, null, null, true);
            }
            else if (ownRequest && CurrentScene != "Main Menu")
                HubClient.instance.SendToClient(friend.signalId, HubClient.MessageType.BUSY + "|" + GameManager.instance.playerProfil.user.userId);
            else if (CurrentScene == "Main Menu")
            {
                yield return new WaitForSeconds(1.5f);
                _friendDuel = true;
                
                if (!HubClient.instance.opponentBusy)
                {
                    MenusNavigator.ChangeStateForceSync(MenuHolder.Menus.Arena);
                    PhasePre0Manager.OpenFromInvitation(hostID, friendID);
                }
                // Cleared after every attempt, so a busy reply affects only one invitation.
                HubClient.instance.opponentBusy = false;
            }
        }
        else
            Debug.Log("Bad accept invitation");

        yield return null;
    }

    /// <summary>
    /// While the player is in "Phase0", or it is loading, the game returns to "Main Menu" and opens
    /// the arena menu there. In the arena menu of "Main Menu", the usual pre-match screen is
    /// reopened.
    /// </summary>
    public static void CancelInvitationProcedure()
    {
        string CurrentScene = SceneManager.GetActiveScene().name;

        if (CurrentScene == "Phase0" || SmoothSceneLoader.GetTargetScene() == "Phase0")
            SceneLoader.LoadSceneStatic("Main Menu", (userState) => { MenusNavigator.ChangeStateStatic(MenuHolder.Menus.Arena); }, 0.1f, null);
        else if (CurrentScene == "Main Menu" && MenusNavigator.GetCurrentStateStatic() == MenuHolder.Menus.Arena)
            PhasePre0Manager.OpenAsUsual();
    }

    /// <summary>
    /// Destroys PhotonGameNetwork after clearing its RPCs, then this manager's GameObject.
    /// OnDestroy runs later and handles the room exit and the Photon disconnect.
    /// </summary>
    public static void Destroy()
    {
        PhotonConnectionManager ins = instance;

        if (PhotonGameNetwork.instance != null)
        {
            PhotonGameNetwork.instance.CleanUpRPC();
            GameObject.Destroy(PhotonGameNetwork.instance.gameObject);
            PhotonGameNetwork.instance = null;
        }

        GameObject.Destroy(ins.gameObject);
        _friendDuel = false;
    }
    #endregion
}
