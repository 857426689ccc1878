// Stand-in for Unity Ads (UnityEngine.Advertisements): always ready; every ad is shown and reported finished.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static void Initialize(string gameId) { }

        public static bool IsReady() { return true; }

        public static bool IsReady(string placementId) { return true; }

        /// <summary>
        /// Unlike Unity Ads, no ad is shown and the callback hears Finished at once.
        /// </summary>
        public static void Show(string placementId, ShowOptions showOptions)
        {
            if (showOptions != null && showOptions.resultCallback != null)
            {
                showOptions.resultCallback(ShowResult.Finished);
            }
        }
    }
}
