/*
 * Shows a downloaded preview sprite for one catalog item in a UI Image. Start requests the preview
 * for the serialized ItemId. RequestPreview picks the item's asset whose display type is "ST",
 * builds a Preview bundle URL and passes a keeper to the loader. The loader's callback,
 * OnAssetBundleDowloaded, assigns the sprite for the first requested asset id to Preview, tints it
 * white and preserves its aspect.
 */
using Ralleno.Controllers;
using Ralleno.Entities.Catalog;
using Ralleno.Managers;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Ralleno.Common.Enums;

namespace Ralleno.Common.InAppPurchase
{
    public class BonusItem : MonoBehaviour
    {
        public long ItemId;
        public Image Preview;

        private void Start()
        {
            RequestPreview(ItemId);
        }

        public void RequestPreview(long itemId)
        {
            ItemId = itemId;

            List<Asset> assets = CatalogController.Instance.GetAssets(itemId);
            // If the item has no asset with this display type, the method returns and nothing is
            // downloaded.
            Asset asset = assets.FirstOrDefault(x => x.DisplayType == ItemDisplayType.ST.ToString());
            if (asset == null)
                return;
            string url = UrlManager.BuildAssetBundleUrl(itemId, AssetBundleType.Preview);
            List<string> assetIds = new List<string>() { asset.Id.ToString() };
            var keeper = new AssetBundleKeeper(itemId, url, 1, assetIds, OnAssetBundleDowloaded);

            AssetBundleLoader.Instance.Download(keeper);
        }

        private void OnAssetBundleDowloaded(AssetBundleKeeper keeper)
        {
            string key = keeper.AssetsIds.FirstOrDefault();
            Sprite sprite = new Sprite();
            // A missing key stops here; a null key skips the lookup and leaves the sprite created
            // above.
            if (key != null && !keeper.Assets.TryGetValue(key, out sprite))
                return;

            if (sprite == null)
                return;

            Preview.sprite = sprite;
            Preview.color = Color.white;
            Preview.preserveAspect = true;
        }
    }
}
