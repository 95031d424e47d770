/*
 * A reused cell in the mall list that shows one mall's name, preview and status label. The list
 * calls LoadStore whenever the cell gets a mall. The preview comes from a downloaded asset bundle
 * when the mall has one, otherwise from a built-in default image, and a countdown spinner shows
 * while waiting. Clicking stores the mall in MallStore's static fields and loads the store scene;
 * disabling the cell unloads its preview bundle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ralleno.Common.Enums;
using Ralleno.Entities;
using Ralleno.Managers;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using Random = UnityEngine.Random;

namespace Ralleno.Scenes.Malls
{
    public class MallsStoreItem : MonoBehaviour
    {

        /// <summary>
        /// Set by the list owner; receives this cell and its new index so the owner can load the
        /// matching mall.
        /// </summary>
        public UnityEngine.Events.UnityAction<GameObject,int> OnIndexChangedAction;

        private Mall _mall;

        public Image _image;
        public Image _progressImage;
        public Text _text;
        public Image _labelImage;
        
        
        private void OnDisable()
        {
            // Removes the click listener added in LoadStore, then releases the preview bundle
            // through a keeper built with the same id, url and asset list used for the download.
            GetComponent<Button>().onClick.RemoveListener(OnClick);
            
            if (_mall == null)
                return;
            
            string url = UrlManager.BuildAssetBundleUrl(_mall.id, AssetBundleType.MallPreview);
            List<string> assetsIds = new List<string> { _mall.id.ToString() };
            AssetBundleKeeper keeper = new AssetBundleKeeper(_mall.id, url, 1, assetsIds);
            AssetBundleManager.Unload(keeper);
        }

        private void OnClick()
        {
            SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickSound);
            // MallStore reads these statics in its Start after the scene loads.
            MallStore.OwnerId = _mall.id;
            MallStore.Overlay = _mall.overlay;
            TransitionManager.Scene.MallStore.LoadScene();
        }

        public void ScrollCellIndex(int idx)
        {
            // Does nothing until OnIndexChangedAction is assigned.
            if (OnIndexChangedAction != null)
            {
                OnIndexChangedAction(gameObject, idx);
            }
        }


        public void LoadStore(Mall mall)
        {
            _mall = mall;
            GetComponent<Button>().onClick.AddListener(OnClick);
            
            _text.text = _mall.name;

            // Hides the previous mall's preview and shows the spinner until a sprite is ready,
            // since cells are reused across malls.
            ShowSpinner(true);
            _image.gameObject.SetActive(false);

            // Only the exact string "exists" starts a download; any other value, including null,
            // uses the default preview.
            if (_mall.bundle == "exists")
            {
                string url = UrlManager.BuildAssetBundleUrl(_mall.id, AssetBundleType.MallPreview);
                List<string> assetsIds = new List<string> { _mall.id.ToString() };
                AssetBundleKeeper keeper = new AssetBundleKeeper(_mall.id, url, 1, assetsIds, OnAssetBundleDowloaded);
                AssetBundleLoader.Instance.Download(keeper);
            }
            else
            {
                Sprite preview = GetDefaultPreview(_mall.type);
                _image.gameObject.SetActive(true);
                ShowSpinner(false);
                StartCoroutine(ApplySprite(preview));
            }
            
            ApplyLabel();
            
        }

        private void ApplyLabel()
        {
            // Maps the status to a label sprite. Unknown statuses get a transparent sprite, so a
            // reused cell does not keep an old label. ComingSoon leaves the name empty, so only
            // the directory path is passed to Resources.Load.
            string spritesDirectory = "Sprites/Malls/";
            string statusSprite;
            switch (_mall.status)
            {
                case "Sale":
                    statusSprite = "sale_label";
                    break;
                case "Updated":
                    statusSprite = "new_label";
                    break;
                case "Closing":
                    statusSprite = "closing_label";
                    break;
                case "LimitedTimeItems":
                    statusSprite = "limited_times_label";
                    break;
                case "ComingSoon":
                    statusSprite = string.Empty;
                    break;
                case "Recommended":
                    statusSprite = "recommended_label";
                    break;
                default:
                    spritesDirectory = "Sprites/";
                    statusSprite = "TransparentPixel";
                    break;
            }
            
            _labelImage.sprite = Resources.Load<Sprite>(spritesDirectory + statusSprite);
        }

        void OnAssetBundleDowloaded(AssetBundleKeeper keeper)
        {
            if (keeper == null)
            {
                Debug.Log("OnAssetBundleDowloaded keeper is null, possible NullReferenceException");
                return;
            }
            if (keeper.AssetsIds == null)
            {
                Debug.Log("OnAssetBundleDowloaded keeper.AssetsIds is null, possible NullReferenceException");
                return;
            }
            
            // Ignores results for a cell that is no longer shown or has since been given another
            // mall, because downloads can finish after the cell is reused.
            if(gameObject.activeInHierarchy == false || keeper.Id != _mall.id)
                return;
            
            // Only the first asset id is read; LoadStore requests just the mall id's preview.
            string assetId = keeper.AssetsIds.FirstOrDefault();
            if (assetId == null)
            {
                Debug.Log("MallsStoreItem.OnAssetBundleDowloaded assetId is null, possible NullReferenceException");
                return;
            }
            
            Sprite sprite;
            bool existence = keeper.Assets.TryGetValue(assetId, out sprite);
            // A bundle without that asset leaves the image hidden and the spinner object active.
            if (!existence)
                return;
            
            _image.gameObject.SetActive(true);
            ShowSpinner(false);
            StartCoroutine(ApplySprite(sprite));
        }

        private static Sprite GetDefaultPreview(string type)
        {
            Sprite preview;
            // VIPStore gets its own placeholder; every other type, including null, falls to the
            // regular one.
            switch (type)
            {
                case "VIPStore":
                    preview = Resources.Load<Sprite>("Sprites/Malls/vip_default_preview");
                    break;
                default:
                    preview = Resources.Load<Sprite>("Sprites/Malls/regular_default_preview");
                    break;
            }
            return preview;
        }

        private void ShowSpinner(bool spinner)
        {
            _progressImage.gameObject.SetActive(spinner);
            if (spinner)
            {
                // Fill runs from 1 to 0 over 5 seconds; after 2.5 seconds it is 0.5.
                StartCoroutine(CountDownAnimation(_progressImage, 5));
            }
        }

        
        private IEnumerator ApplySprite(Sprite sprite)
        {
            // Hides the image instantly and waits a frame so the swap isn't visible, then fades it
            // in over 0.3 seconds, ignoring time scale.
            _image.CrossFadeAlpha(0, 0, true);
            yield return null;
            _image.sprite = sprite;
            _image.CrossFadeAlpha(1, 0.3f, true);
        }
        
        private IEnumerator CountDownAnimation(Image image, float time)
        {
            var animationTime = time;
            while (animationTime > 0)
            {
                animationTime -= Time.deltaTime;
                image.fillAmount = animationTime /time;
                yield return null;
            }
        }
    }
}
