/*
 * Shows a rewarded ad when clicked and adds one spin only if the ad plays to the end.
 */
using Ralleno.Common;
using Ralleno.Controllers;
using Ralleno.Managers;
using UnityEngine.Advertisements;

namespace Scenes.Common
{
    public class FreeSpins : UnityEngine.MonoBehaviour
    {
        #region Non-Public Events

        public void OnClick()
        {
            SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickMenuSound);

            // The ad key is the spins enum name. A false return means no ad could be shown, so the
            // player is told instead.
            var available = UnityAdsManager.ShowAd(Ralleno.Common.Enums.GameResourceType.spins.ToString(), OnFinished);

            if (!available)
            {
                ModalWindowManager.Instance.OpenInfo("No ads available at this moment");
            }
        }

        private static void OnFinished(ShowResult result)
        {
            if (result == ShowResult.Finished)
            {
                UserController.Instance.Spins++;
            }
        }

        #endregion
    }
}
