/*
 * Entry component for the player's own home scene. It keeps a single instance and hides the gifts
 * and neighbors buttons for guests and the floor button below two floors. It then asks MWStore to
 * show the current user's store on the static Floor, and shows a rating prompt after four seconds.
 * Floor is static, so the value set by the floor selector survives the scene reload it triggers.
 */
using Ralleno.Common;
using Ralleno.Controllers;
using Ralleno.Managers;
using System.Collections;
using UnityEngine;
using UnityEngine.Analytics;

namespace Ralleno.Scenes.Home
{
    public class HomeStore : MonoBehaviour
    {

        public static HomeStore Instance { get; private set; }

        public RectTransform CanvasMainRectTransform;

        /// <summary>
        /// Set by the floor selector before it reloads the scene; defaults to 1.
        /// </summary>
        public static int Floor = 1;

        public Camera CameraMain;

        public MWStore Store;

        public GameObject SettingsPanel;
        public GameObject ButtonFloorObject;
        public GameObject ButtonGiftsObject;
        public GameObject ButtonNeighborsObject;
        public GameObject BlockRaycast;

        private void Awake()
        {
            if (Instance != null && Instance != this)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
        }
        public void OnSettingsClick()
        {
            SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickSound);
            // The raycast blocker is shown together with the settings panel.
            BlockRaycast.SetActive(true);
            SettingsPanel.SetActive(true);
        }
        // Use this for initialization
        void Start()
        {
            // Sends a one-time analytics event and then clears the flag, so it is not sent again.
            if (Auth.VisitedHomeScene)
            {
                Analytics.CustomEvent("Tutorial Step 34 - Logged In");
                Auth.ForgetVisitedHomeScene();
            }

            if (Auth.IsGuest)
            {
                ButtonGiftsObject.SetActive(false);
            }

            if (Auth.IsGuest)
            {
                ButtonNeighborsObject.SetActive(false);
            }

            if (UserController.Instance.User.Floors < 2)
            {
                ButtonFloorObject.SetActive(false);
            }

            SettingsPanel.SetActive(false);
            // The same user id is passed for both id parameters, together with the current static
            // floor.
            Store.ShowStore(Auth.UserId, Auth.UserId, Floor);

            StartCoroutine(RateUs());
        }

        IEnumerator RateUs()
        {
            // The prompt appears four seconds after Start; the coroutine runs on this component.
            yield return new WaitForSeconds(4);
            PaperPlaneTools.RateBox.Instance.Show();
        }
    }
}
