// Stand-in for Photon PUN 1.x: views, RPCs, players, rooms, options and enums; an RPC reaches this client's scripts, the other players' through the relay.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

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
    /// The same view in every player's game has the same id.
    /// </summary>
    public int viewID = 1;

    /// <summary>
    /// Targets that include this client call its [PunRPC] methods on this object at once; the
    /// others of the room get the call through the relay, in the order sent.
    /// </summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (target != PhotonTargets.Others && target != PhotonTargets.OthersBuffered)
        {
            Call(methodName, method => parameters);
        }
        PhotonNetwork.SendRPC(viewID, methodName, parameters);
    }

    /// <summary>
    /// An RPC from another player: its arguments take the types of the method's parameters.
    /// </summary>
    internal void Receive(string methodName, JArray args)
    {
        Call(methodName, method => method.GetParameters().Select((p, i) => args[i].ToObject(p.ParameterType)).ToArray());
    }

    private void Call(string methodName, Func<MethodInfo, object[]> arguments)
    {
        foreach (UnityEngine.MonoBehaviour script in GetComponents<UnityEngine.MonoBehaviour>())
        {
            MethodInfo method = script.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (method != null && method.IsDefined(typeof(PunRPC), true))
            {
                try
                {
                    method.Invoke(script, arguments(method));
                }
                catch (TargetInvocationException e)
                {
                    UnityEngine.Debug.LogException(e.InnerException);
                }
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

public class Room : RoomInfo
{
    public List<PhotonPlayer> players = new List<PhotonPlayer>();
}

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
