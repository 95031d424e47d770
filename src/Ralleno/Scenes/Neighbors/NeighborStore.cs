using Ralleno.Controllers;
using Ralleno.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace Ralleno.Scenes.Neighbors
{
    public class NeighborStore : MonoBehaviour
    {
        #region Global Variables
        /// <summary>
        /// The button floor object
        /// </summary>
        public GameObject ButtonFloorObject;
        /// <summary>
        /// Gets or sets the store.
        /// </summary>
        public MWStore Store;
        /// <summary>
        /// The floor
        /// </summary>
        public static int Floor = 1;
        #endregion
        #region Singleton
        /// <summary>
        /// Gets the instance.
        /// </summary>
        public static NeighborStore Instance { get; private set; }
        #endregion
        #region Event Functions
        /// <summary>
        /// Awake is called when the script instance is being loaded.
        /// </summary>
        private void Awake()
        {
            if (Instance != null && Instance != this)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
        }

        /// <summary>
        /// Start is called on the frame when a script is enabled just before
        /// any of the Update methods is called the first time.
        /// </summary>
        private void Start()
        {
            if (NeighborController.Instance.User.Floors < 2)
            {
                ButtonFloorObject.SetActive(false);    
            }
            
            Store.ShowNeighborStore(Common.Auth.UserId, NeighborController.Instance.User.Info.user_id, Floor);
        }

        #endregion

    }
}
