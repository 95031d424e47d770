/*
 * Switches the malls screen between the regular and VIP mall lists. ShowStore and ShowVipStore
 * build their list from MallController, keeping open malls whose overlay flag matches the tab, and
 * pass it to RefreshData. RefreshData swaps the tab sprites, hides the old content panel with a
 * WillHide message, then gives the new panel its list and VIP flag before activating it and
 * sending WillShow. Destroying the controller stops asset-bundle downloads and forces the bundle
 * manager to clean up.
 */
using Ralleno.Controllers;
using Ralleno.Entities;
using Ralleno.Managers;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Ralleno.Scenes.Malls
{
    public class Controller : MonoBehaviour
    {
        public static Controller Instance { get; private set; }

        public GameObject ButtonVip;
        public GameObject ButtonRegular;

        public GameObject ContentVip;
        public GameObject ContentRegular;

        /// <summary>
        /// Starts as true so that the ShowStore call in Start gets past RefreshData's guard and
        /// opens the regular tab.
        /// </summary>
        public bool IsVipActive = true;       

        private GameObject _currentContent;

        void Awake()
        {
            if (Instance != null && Instance != this)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;

            AssetBundleManager.CleanGlobalWaiting();
        }

        void Start()
        {
            ShowStore();
        }

        void OnDestroy()
        {
            if (AssetBundleLoader.Instance != null)
            {
                AssetBundleLoader.Instance.StopAllDownloading();
            }
            AssetBundleManager.ForceClean();
        }

        public void ShowStore()
        {            
            RefreshData(Regular, false);  
        }

        public void ShowVipStore()
        {
            RefreshData(Vip, true);
        }

        void EnableVip(bool isVip)
        {
            string path = "Sprites/Malls/";
            Image image = ButtonVip.GetComponent<Image>();
            // The selected tab gets its "_down" sprite and the other tab its normal one: VIP
            // selected loads Vip_icon_down and Reg_icon.
            string spriteName = isVip ? "Vip_icon_down" : "Vip_icon";
            image.sprite = Resources.Load<Sprite>(path + spriteName);            

            image = ButtonRegular.GetComponent<Image>();
            spriteName = isVip ? "Reg_icon" : "Reg_icon_down";
            image.sprite = Resources.Load<Sprite>(path + spriteName);
        }        

        void RefreshData(List<Mall> malls, bool isVip)
        {
            // Tapping the tab that is already active returns here, before the click sound and any
            // panel change.
            if (IsVipActive == isVip)
            {
                return;
            }                 
            SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickMenuSound);

            EnableVip(isVip);

            if (_currentContent != null)
            {
                // WillHide is sent while the old panel is still active, and WillShow only after
                // the new panel is activated and has its list.
                _currentContent.SendMessage("WillHide");
                _currentContent.SetActive(false);
            }
            _currentContent = isVip ? ContentVip : ContentRegular;

            var content = _currentContent.GetComponent<MallsContent>();
            content.Stores = malls;
            content.IsVip = isVip;

            _currentContent.SetActive(true);            
            _currentContent.SendMessage("WillShow");

            IsVipActive = isVip;
        }

        static List<Mall> Regular
        {
            get { return GetByOverlay(false); }
        }

        static List<Mall>  Vip
        {
            get{ return GetByOverlay(true); }
        }

        static List<Mall> GetByOverlay(bool isVip)
        {
            var malls = MallController.Instance.Malls;
            // Runs on every tab switch, so each switch gets a freshly filtered list. The overlay
            // flag is true for VIP malls and false for regular ones.
            return malls.Where(mall => mall.closed != true)
                        .Where(mall => mall.overlay == isVip).ToList();
        }
    }
}
