/*
 * Same ad-reward flow as FreeSpins but for tokens: a fully watched ad grants three tokens.
 */
using Ralleno.Controllers;
using Ralleno.Managers;
using UnityEngine.Advertisements;

namespace Scenes.Common
{
    public class FreeTokens : UnityEngine.MonoBehaviour
    {
        #region Non-Public Events

        public void OnClick()
        {
            SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickMenuSound);

            // Uses the tokens enum name as the ad key.
            var available = UnityAdsManager.ShowAd(Ralleno.Common.Enums.GameResourceType.tokens.ToString(), OnFinished);

            if (!available)
            {
                ModalWindowManager.Instance.OpenInfo("No ads available at this moment");
            }
        }

        private static void OnFinished(ShowResult result)
        {
            // Skipped or failed ads give nothing; only ShowResult.Finished pays out.
            if (result == ShowResult.Finished)
            {
                UserController.Instance.Tokens += 3;
            }
        }

        #endregion
    }
}
