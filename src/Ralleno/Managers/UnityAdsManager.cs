using System;
using UnityEngine.Advertisements;

namespace Ralleno.Managers
{
    public static class UnityAdsManager
    {
        /// <summary>
        /// Shows the rewarded ad of the placement; false when no ad is ready.
        /// </summary>
        public static bool ShowAd(string placementId, Action<ShowResult> callback)
        {
            if (!Advertisement.IsReady(placementId))
            {
                return false;
            }

            Advertisement.Show(placementId, new ShowOptions { resultCallback = callback });
            return true;
        }
    }
}
