using Facebook.Unity;
using UnityEngine;

/// <summary>
/// Links the player's Facebook friends to the game.
/// </summary>
public class FaceBookManager
{
    public static readonly FaceBookManager instance = new FaceBookManager();

    /// <summary>
    /// The friends list can only be read while logged in to Facebook.
    /// </summary>
    public void ParseUserFriends()
    {
        if (!FB.IsLoggedIn)
        {
            Debug.Log("FaceBookManager::ParseUserFriends : not logged in to Facebook.");
        }
    }
}
