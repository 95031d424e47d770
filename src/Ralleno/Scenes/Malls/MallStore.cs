/*
 * Scene entry point for a mall store: keeps a single instance and, in Start, decides access and
 * opens the store. The static OwnerId, Overlay and Floor are set before the scene loads, as
 * MallsStoreItem.OnClick does, and are read here.
 */
using Ralleno.Common;
using Ralleno.Common.Enums;
using Ralleno.Controllers;
using Ralleno.Managers;
using UnityEngine;

namespace Ralleno.Scenes.Malls
{
    public class MallStore : MonoBehaviour
    {
        public static MallStore Instance { get; private set; }

        public MWStore Store;
        public bool DenyAccess = false;
        public GameObject NonVipBlocker;

        public static bool Overlay;
        public static long OwnerId;
        public static int Floor = 1;

        void Awake()
        {
            if (Instance != null && Instance != this)
            {
                Destroy(gameObject);
                return;
            }
            Instance = this;
        }
        
        void Start()
        {
            // Only overlay stores are restricted, and only for non-VIP users; a restricted store
            // disables zoom and shows the blocker.
            DenyAccess = Overlay && !UserController.Instance.User.IsVip;
            
            MWHomeCameraDrag.Instance.AllowZoom = !DenyAccess;
            if (NonVipBlocker != null)
            {
                NonVipBlocker.SetActive(DenyAccess);
            }
            
            // Zero means no owner was chosen, so the user's own store opens.
            if(OwnerId == 0)
                OwnerId = Auth.UserId;
            
            Store.ShowStore(Auth.UserId, OwnerId, Floor);
        }
    }
}
