using Ralleno.Controllers;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Ralleno.Managers
{
    /// <summary>
    /// Persistent owner of the scene transitions and of the full-screen overlays: the blocker that covers a scene
    /// while its art loads, the input blocker held during a server request and the loading animation.
    /// </summary>
    public class TransitionManager : MonoBehaviour
    {
        /// <summary>
        /// The game's scenes; each loads the Unity scene of the same name.
        /// </summary>
        public enum Scene
        {
            Login,
            Home,
            Closet,
            WheelOfFashion,
            MysteryBox,
            Mall,
            Store,
            MallStore,
            Collection,
            Gifts,
            NeighborStore,
            Neighbors
        }

        public GameObject Blocker;
        public GameObject InputBlocker;
        public GameObject LoadingAnimationObject;

        public static TransitionManager Instance { get; private set; }

        /// <summary>
        /// The user whose store the NeighborStore scene shows.
        /// </summary>
        public static long UserId { get; set; }

        private bool _blockerWaitsForScene;
        private bool _sceneArrived;

        void Awake()
        {
            if (Instance != null && Instance != this)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        void OnEnable()
        {
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        void OnDisable()
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
        }

        public bool BlockInput
        {
            get { return InputBlocker.activeSelf; }
            set { InputBlocker.SetActive(value); }
        }

        public bool LoadingAnimation
        {
            get { return LoadingAnimationObject.activeSelf; }
            set { LoadingAnimationObject.SetActive(value); }
        }

        public void SetBlockerState(bool state)
        {
            _blockerWaitsForScene = false;
            Blocker.SetActive(state);
        }

        public void ShowBlockerUntilLoaded()
        {
            Blocker.SetActive(true);
            _blockerWaitsForScene = true;
            _sceneArrived = false;
        }

        private void OnSceneLoaded(UnityEngine.SceneManagement.Scene scene, LoadSceneMode mode)
        {
            BlockInput = false;
            LoadingAnimation = false;
            _sceneArrived = true;
        }

        void LateUpdate()
        {
            // A scene that loads no art has nothing to release the blocker: it goes once the scene has started
            // and no bundle is pending.
            if (_blockerWaitsForScene && _sceneArrived && AssetBundleManager.GlobalWaiting <= 0)
            {
                SetBlockerState(false);
            }
        }
    }

    public static class TransitionManagerExtensions
    {
        /// <summary>
        /// Loads the scene; with the blocker, the scene stays covered until its art has loaded. The neighbour's
        /// store first loads the neighbour of TransitionManager.UserId.
        /// </summary>
        public static void LoadScene(this TransitionManager.Scene scene, bool withBlocker = false)
        {
            if (withBlocker && TransitionManager.Instance != null)
            {
                TransitionManager.Instance.ShowBlockerUntilLoaded();
            }

            if (scene == TransitionManager.Scene.NeighborStore)
            {
                NeighborController.Instance.Get(TransitionManager.UserId, () => SceneManager.LoadScene(scene.ToString()));
                return;
            }

            SceneManager.LoadScene(scene.ToString());
        }
    }
}
