// Stand-in for Unity Ads: a stand-in ad that is always ready and finishes at once.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool IsReady(string placementId) { return true; }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log("Advertisement: stand-in ad shown" + (placementId != null ? " for " + placementId : ""));
            showOptions?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
