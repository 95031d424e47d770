// Stand-in for Unity Ads: a stand-in ad that is always ready and finishes at once.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
        public string gamerSid { get; set; }
    }

    public static class Advertisement
    {
        public static bool isInitialized { get { return true; } }
        public static bool isSupported { get { return true; } }
        public static bool isShowing { get { return false; } }
        public static bool testMode { get; set; }

        public static void Initialize(string gameId, bool testMode = false) { }

        public static bool IsReady() { return true; }
        public static bool IsReady(string placementId) { return true; }

        public static void Show() { Show(null, null); }
        public static void Show(string placementId) { Show(placementId, null); }
        public static void Show(ShowOptions showOptions) { Show(null, showOptions); }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log("Advertisement: stand-in ad shown" + (placementId != null ? " for " + placementId : ""));
            showOptions?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
