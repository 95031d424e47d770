/*
 * Asks the server, once when the object starts, to grant the day's free spin. On success it shows
 * the free-spin popup and adds one spin locally.
 */
using System.Collections.Generic;
using Ralleno.Common;
using Ralleno.Controllers;
using Ralleno.Entities;
using Ralleno.Managers;
using UnityEngine;
using UnityEngine.Events;

namespace Scenes.Common
{
    public class DailySpins : MonoBehaviour
    {
        #region Non-Public Methods

        private void Start()
        {
            var parameters = new Dictionary<string, string>
            {
                {"userId", Auth.UserId.ToString()},
                {"apiToken", Auth.AccessToken}
            };

            var url = UrlManager.BuildApiUrl(UrlManager.UserDailySpins, parameters);
            var formData = new WWWForm();
            // A single empty field gives the request a form body; userId and apiToken travel in
            // the URL instead.
            formData.AddField(string.Empty, string.Empty);

            UserController.Instance.CollectDailySpins(url, formData, OnCollectDailySpinsSuccess,
                OnCollectDailySpinsError);
        }

        private static void OnCollectDailySpinsSuccess()
        {
            WOFPopups.Instance.PopUpFreeSpinObject.SetActive(true);
            UserController.Instance.Spins++;
        }

        /// <summary>
        /// Errors are dropped: no popup appears and the spin count stays unchanged.
        /// </summary>
        private static void OnCollectDailySpinsError(Error error)
        {
        }

        #endregion
    }
}
