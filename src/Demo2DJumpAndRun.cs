using UnityEngine;

/// <summary>
/// Demo code to demonstrate basic PUN multiplayer workflow.
/// Spawns the scene's physics boxes when the master client joins a room.
/// </summary>
public class Demo2DJumpAndRun : MonoBehaviour
{
    /// <summary>Called when your local player joined a room of the amount of players already in it.</summary>
    void OnJoinedRoom()
    {
        // only the master client should spawn those boxes
        if (!PhotonNetwork.isMasterClient)
            return;

        // left boxes
        PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(-4.5f, 5.5f, 0), Quaternion.identity, 0, null);
        // Scene objects belong to the room rather than a player. PUN lets only the master client
        // create them, hence the check above.
        PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(-4.5f, 4.5f, 0), Quaternion.identity, 0, null);
        PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(-4.5f, 3.5f, 0), Quaternion.identity, 0, null);

        // right boxes
        PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(4.5f, 5.5f, 0), Quaternion.identity, 0, null);
        // Mirrors the left stack at x 4.5. Boxes sit one unit apart, at y 5.5, 4.5 and 3.5.
        PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(4.5f, 4.5f, 0), Quaternion.identity, 0, null);
        PhotonNetwork.InstantiateSceneObject("Physics Box", new Vector3(4.5f, 3.5f, 0), Quaternion.identity, 0, null);
    }
}
