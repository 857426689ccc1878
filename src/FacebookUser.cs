/// <summary>
/// A Facebook friend of the player, linked to a game friend at run time only.
/// </summary>
public class FacebookUser
{
}
