// Stand-in for the Facebook SDK for Unity (Facebook.Unity): the player is never logged in.
namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsLoggedIn { get { return false; } }
    }
}
