/*
 * Backs one row in the shop list that Controller.InitializeProduct builds, holding the package
 * shown and the row's UI references. Either buy button calls OnClick, which sends priced packages
 * to Controller.Buy and turns free spin or token packages into a rewarded ad whose completion adds
 * the amount locally.
 */
using Ralleno.Controllers;
using Ralleno.Entities;
using Ralleno.Managers;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

namespace Ralleno.Common.InAppPurchase
{
    public class Product : MonoBehaviour
    {
        public InGameCurrency Package;

        public GameObject BestSign;

        public Text Amount;
        public Image Type;
        public Text BonusCash;

        public GameObject BonusItemsContainer;

        public GameObject BonusItems;

        public Button BuyButtonUsd;
        public Button BuyButtonCredits;

        /// <summary>
        /// Both buttons share OnClick; InitializeProduct shows only one of them per row.
        /// </summary>
        private void OnEnable()
        {
            BuyButtonUsd.onClick.AddListener(OnClick);
            BuyButtonCredits.onClick.AddListener(OnClick);
        }

        private void OnDisable()
        {
            // RemoveListener works here because the method group OnClick produces delegates that
            // compare equal to the ones added in OnEnable.
            BuyButtonUsd.onClick.RemoveListener(OnClick);
            BuyButtonCredits.onClick.RemoveListener(OnClick);
        }

        private void OnClick()
        {
            SoundManager.Instance.PlaySingle(SoundManager.Instance.OrderItemSound);

            // Without a package, a click only plays the sound.
            if (Package == null) return;

            // if product costs something, buy it, otherwise display an ad
            if (Package.Price > 0)
            {
                // Delegate that asks the Controller Singleton to handle the purchase
                Controller.Instance.Buy(Package);
            }
            else
            {
                // Handle free spins
                if (Package.Type == Enums.GameResourceType.spins.ToString())
                {
                    // A false return from ShowAd is treated as no ad being shown, and the user is
                    // told so instead.
                    if (!UnityAdsManager.ShowAd(Enums.GameResourceType.spins.ToString(), OnUnitySpinsAdsFinished))
                    {
                        ModalWindowManager.Instance.OpenInfo("No ads available at this moment", null);
                    }
                }

                if (Package.Type == Enums.GameResourceType.tokens.ToString())
                {
                    if (!UnityAdsManager.ShowAd(Enums.GameResourceType.tokens.ToString(), OnUnityTokensAdsFinished))
                    {
                        ModalWindowManager.Instance.OpenInfo("No ads available at this moment", null);
                    }
                }
            }
        }

        /// <summary>
        /// The reward is added only for a Finished result, so a skipped or failed ad grants
        /// nothing. The amounts, 1 spin and 3 tokens, match the free rows Controller.Open appends.
        /// </summary>
        private static void OnUnitySpinsAdsFinished(ShowResult result)
        {
            if (result == ShowResult.Finished)
            {
                UserController.Instance.Spins += 1;
            }
        }

        private static void OnUnityTokensAdsFinished(ShowResult result)
        {
            if (result == ShowResult.Finished)
            {
                UserController.Instance.Tokens += 3;
            }
        }
    }
}
