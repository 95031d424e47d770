/*
 * Keeps one modal dialog that lives across scene loads. The dialog shows a title, a message, an
 * optional icon and an optional action button next to a close button. Open hands its arguments to
 * a coroutine, which waits until no dialog is active, then fills in the texts, shows the raycast
 * blocker and turns off camera zoom. OpenInfo, OpenError and OpenNotEnough only build arguments
 * for Open, and Close undoes the blocking and hides the dialog.
 */
using System.Collections;
using Ralleno.Common.Enums;
using Ralleno.Common.InAppPurchase;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Ralleno.Managers
{
    public class ModalWindowManager : MonoBehaviour
    {
        /// <summary>
        /// Turned on together with DialogueObject and turned off again in Close.
        /// </summary>
        public GameObject BlockRaycast;
        public GameObject DialogueObject;
        public Text Label;
        public Text Question;
        public Image Icon;
        public Button CloseButton;
        public Button ActionButton;
        public Text ActionButtonText;

        /// <summary>
        /// Set in Awake by the first manager to wake, and kept for the whole session.
        /// </summary>
        public static ModalWindowManager Instance { get; private set; }

        private void Awake()
        {
            // A second manager, such as one placed in a scene loaded later, destroys its own
            // object, so Instance stays the first one.
            if (Instance != null && Instance != this)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        private void OnEnable()
        {
            // Paired with the removals in OnDisable so handlers do not pile up if the object is
            // enabled more than once.
            SceneManager.sceneLoaded += OnSceneLoaded;
            CloseButton.onClick.AddListener(Close);
        }

        private void OnDisable()
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
            CloseButton.onClick.RemoveAllListeners();
            ActionButton.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// Open the window
        /// </summary>
        public void Open(string label, string question, string actionText, UnityAction action, Sprite icon = null)
        {
            StartCoroutine(OpenCurotine(label, question, actionText, action, icon));
        }

        private IEnumerator OpenCurotine(string label, string question, string actionText, UnityAction action, Sprite icon = null)
        {
            // wait untill window not in closing animation
            yield return new WaitUntil(() => !DialogueObject.activeInHierarchy);

            BlockSceneZoom(true);
            BlockRaycast.SetActive(true);
            DialogueObject.SetActive(true);

            Label.text = label;
            Question.text = question;

            if (icon != null)
            {
                Icon.gameObject.SetActive(true);
                Icon.sprite = icon;
            }
            else
            {
                Icon.gameObject.SetActive(false);
            }

            if (action != null)
            {
                ActionButton.gameObject.SetActive(true);
                // Clearing the listeners first stops actions from earlier openings from firing
                // again. Close is added after the action, so the window hides once the action has
                // run.
                ActionButton.onClick.RemoveAllListeners();
                ActionButton.onClick.AddListener(action);
                ActionButton.onClick.AddListener(Close);
                ActionButtonText.text = actionText;
            }
            else
            {
                ActionButton.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Open info window with one button "Close"
        /// </summary>
        public void OpenInfo(string question, Sprite icon = null)
        {
            // Passing a null action hides ActionButton, which leaves only CloseButton.
            Open("Info", question, string.Empty, null, icon);
        }

        /// <summary>
        /// Open info error window with one button "Close"
        /// </summary>
        public void OpenError(string question, Sprite icon = null)
        {
            Open("Error", question, string.Empty, null, icon);
        }

        /// <summary>
        /// Open error window if there is not enough resourses
        /// </summary>
        public void OpenNotEnough(GameResourceType type)
        {
            // These defaults stay in place if type matches no case, giving an empty label and an
            // action that does nothing.
            var label = string.Empty;
            var action = (UnityAction)(() => { });
            var icon = new Sprite();

            switch (type)
            {
                case GameResourceType.credit:
                    label = "Not enough credits";
                    // Each case picks a label, a Controller shop method and an icon loaded from
                    // Resources. For coins, the result is "Not enough coins", with
                    // OpenDirectlyCoins wired to the "Enter Shop" button.
                    action = Controller.Instance.OpenDirectlyCredits;
                    icon = Resources.Load<Sprite>("Sprites/UI/Common/Icons/Credits");
                    break;
                case GameResourceType.coins:
                    label = "Not enough coins";
                    action = Controller.Instance.OpenDirectlyCoins;
                    icon = Resources.Load<Sprite>("Sprites/UI/Common/Icons/Coins");
                    break;
                case GameResourceType.spins:
                    label = "Not enough spins";
                    action = Controller.Instance.OpenDirectlySpins;
                    icon = Resources.Load<Sprite>("Sprites/UI/Common/Icons/Spin");
                    break;
                case GameResourceType.tokens:
                    label = "Not enough tokens";
                    action = Controller.Instance.OpenDirectlyTokens;
                    icon = Resources.Load<Sprite>("Sprites/UI/Common/Icons/Token");
                    break;
            }

            Open(label, "Do you want to get more?", "Enter Shop", action, icon);
        }

        /// <summary>
        /// Close window
        /// </summary>
        public void Close()
        {
            // Runs both from CloseButton and after an action, so every dismissal plays the click
            // sound.
            SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickSound);
            BlockSceneZoom(false);
            BlockRaycast.SetActive(false);
            DialogueObject.SetActive(false);
        }

        /// <summary>
        /// On OK button in notification window
        /// </summary>
        private void OnAction()
        {
        }

        /// <summary>
        /// Block scene zooming if notification window in enabled (mobile)
        /// </summary>
        private void BlockSceneZoom(bool yes)
        {
            // Scenes without MWHomeCameraDrag have no zoom to block, so the call does nothing
            // there.
            if (MWHomeCameraDrag.Instance == null)
            {
                return;
            }

            // Open passes true, which turns AllowZoom off while the dialog is visible, and Close
            // passes false to turn it back on.
            MWHomeCameraDrag.Instance.AllowZoom = !yes;
        }

        /// <summary>
        /// On scene loaded
        /// </summary>
        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            // The manager outlives its scene, so after each load its Canvas is pointed at the new
            // scene's camera, found through the object named "CAMERA_MAIN".
            GetComponent<Canvas>().worldCamera = GameObject.Find("CAMERA_MAIN").GetComponent<Camera>();
        }
    }
}
