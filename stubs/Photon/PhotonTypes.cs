// Stand-in for Photon PUN 1.x: views, RPCs, players, rooms, options and enums; an RPC reaches only this client's scripts.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
    }
}

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object> { }
}

public class PhotonView : Photon.MonoBehaviour
{
    /// <summary>
    /// The room holds no other player: targets that include this client call its [PunRPC] methods
    /// on this object at once, the others go nowhere.
    /// </summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (target == PhotonTargets.Others || target == PhotonTargets.OthersBuffered)
        {
            return;
        }
        foreach (UnityEngine.MonoBehaviour script in GetComponents<UnityEngine.MonoBehaviour>())
        {
            MethodInfo method = script.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (method != null && method.IsDefined(typeof(PunRPC), true))
            {
                method.Invoke(script, parameters);
            }
        }
    }
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public class PhotonPlayer
{
    public int ID;
    public string userId;
}

public class RoomInfo
{
    public string name;
    public int playerCount;
}

public class Room : RoomInfo { }

public class RoomOptions
{
    public byte MaxPlayers;
    public ExitGames.Client.Photon.Hashtable CustomRoomProperties;
    public string[] CustomRoomPropertiesForLobby;
}

public class TypedLobby
{
    public string Name;
}

public enum PhotonTargets
{
    All,
    Others,
    MasterClient,
    AllBuffered,
    OthersBuffered,
    AllViaServer,
    AllBufferedViaServer
}

public enum MatchmakingMode
{
    FillRoom,
    SerialMatching,
    RandomMatching
}

public enum ConnectionState
{
    Disconnected,
    Connecting,
    Connected,
    Disconnecting,
    InitializingApplication
}

public enum DisconnectCause
{
    ExceptionOnConnect,
    DisconnectByServerTimeout,
    DisconnectByClientTimeout,
    Exception
}
