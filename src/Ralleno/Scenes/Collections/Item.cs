/*
 * A selectable item tile in the order view. LoadItem fills its title and price, parents it to a
 * content container, starts a spinner and downloads a preview asset bundle for the item's ST
 * asset. The download callback swaps the spinner for the sprite and fades it in. A click toggles
 * the item's Id in the order's ActiveItems, always keeping at least one selected, then
 * recalculates the order.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Ralleno.Entities;
using Ralleno.Common;
using Ralleno.Common.Enums;
using Ralleno.Managers;

namespace Ralleno.Scenes.Collections
{
    public class Item : MonoBehaviour
    {
        public GameObject Obj;
        public long Id;

        public bool Active; // Selected element
        public GameObject UnselectedBackground;
        public GameObject SelectedBackground;
        public Text Title;
        public Text Price;

        public Image ProgressImage;
        public Image Image;

        void OnEnable()
        {
            GetComponent<Button>().onClick.AddListener(OnClick);
        }

        void OnDisable()
        {
            GetComponent<Button>().onClick.RemoveListener(OnClick);
        }

        void OnClick()
        {
            var order = Controller.Instance.Order.GetComponent(typeof(Order)) as Order;

            if (order == null)
            {
                return;
            }

            // Deselecting is allowed only while more than one item is active. With ActiveItems
            // holding just this Id, a click changes nothing but still recalculates.
            if (Active)
            {
                if (order.ActiveItems.Count > 1)
                {
                    order.ActiveItems.Remove(Id);

                    Active = false;

                    SelectedBackground.SetActive(false);
                    UnselectedBackground.SetActive(true);
                }
            }
            else
            {
                order.ActiveItems.Add(Id);

                Active = true;

                SelectedBackground.SetActive(true);
                UnselectedBackground.SetActive(false);
            }

            order.Recalculate();
        }




        /// <summary>
        /// The scale is reset after SetParent because reparenting keeps the world scale and can
        /// alter the local one.
        /// </summary>
        public void LoadItem(GameObject content, Ralleno.Entities.Catalog.Item item)
        {
            ShowSpinner(true);
            ShowPreview(false);

            // Only the first asset whose DisplayType equals the ST name is fetched. Without one,
            // the spinner stays shown and no preview appears.
            var asset = item.Assets.FirstOrDefault(x => x.DisplayType == ItemDisplayType.ST.ToString());

            if (asset != null)
            {
                string url = UrlManager.BuildAssetBundleUrl(item.Id, AssetBundleType.Preview);

                var ids = new System.Collections.Generic.List<string> { asset.Id.ToString() };

                // The keeper requests one asset, identified by the single id in the list, and
                // reports back to OnAssetBundleDowloaded.
                var keeper = new AssetBundleKeeper(item.Id, url, 1, ids, OnAssetBundleDowloaded);

                AssetBundleLoader.Instance.Download(keeper);
            }

            Title.text = item.Name;
            Price.text = MWFormatting.ApplyDecimalFormatting(item.CostInCoins);

            transform.SetParent(content.transform);
            transform.localScale = Vector3.one;
        }

        /// <summary>
        /// Each null guard logs and returns with the spinner still shown. A first id missing from
        /// the Assets dictionary also returns early.
        /// </summary>
        void OnAssetBundleDowloaded(AssetBundleKeeper keeper)
        {
            if (keeper == null)
            {
                Debug.Log("Item.OnAssetBundleDowloaded keeper is null, possible NullReferenceException");

                return;
            }

            if (keeper.AssetsIds == null)
            {
                Debug.Log("Item.OnAssetBundleDowloaded keeper.AssetsIds is null, possible NullReferenceException");

                return;
            }

            if (keeper.Assets == null)
            {
                Debug.Log("Item.OnAssetBundleDowloaded keeper.Assets is null, possible NullReferenceException");

                return;
            }

            string id = keeper.AssetsIds.FirstOrDefault();
            Sprite sprite = new Sprite();

            if (id != null && !keeper.Assets.TryGetValue(id, out sprite))
            {
                return;
            }

            ShowSpinner(false);
            ShowPreview(true);

            var coroutine = ApplySprite(sprite);

            if (coroutine != null)
            {
                StartCoroutine(coroutine);
            }
        }

        void ShowSpinner(bool state)
        {
            if (ProgressImage == null)
            {
                return;
            }

            ProgressImage.gameObject.SetActive(state);

            if (state)
            {
                // Fill drains from 1 to 0 over 5 seconds; after 2.5 s it is about 0.5.
                StartCoroutine(CountDownAnimation(ProgressImage, 5));
            }
        }

        void ShowPreview(bool state)
        {
            if (Image == null)
            {
                return;
            }

            Image.gameObject.SetActive(state);
        }

        /// <summary>
        /// Alpha drops to zero at once, and after one frame the sprite and native size are applied.
        /// Aspect ratio is width over height, so 200×100 bounds give 2, and then the image fades in
        /// over 0.1 s. Image must carry an AspectRatioFitter.
        /// </summary>
        IEnumerator ApplySprite(Sprite sprite)
        {
            Image.CrossFadeAlpha(0f, 0f, true);

            yield return null;

            Image.sprite = sprite;

            Image.SetNativeSize();

            var fitter = Image.GetComponent<AspectRatioFitter>();

            fitter.aspectRatio = sprite.bounds.size.x / sprite.bounds.size.y;

            Image.CrossFadeAlpha(1f, 0.1f, true);
        }

        static IEnumerator CountDownAnimation(Image image, float time)
        {
            float animationTime = time;

            while (animationTime > 0)
            {
                animationTime -= Time.deltaTime;
                image.fillAmount = animationTime / time;

                yield return null;
            }
        }
    }
} // namespace
