/*
 * When the start button is clicked, this code goes through every catalogue item in turn. For each
 * item it sorts the item's assets by display type into preview, item and store id lists. It hands
 * AssetBundleLoader one AssetBundleKeeper for each list that is not empty. Every keeper names
 * OnAssetBundleDowloaded as its callback, and that callback passes the finished bundle to
 * AssetBundleManager.Unload. Proceed waits for each item's coroutine before it starts the next, so
 * items are handled one after another.
 */
namespace Ralleno.Scenes.Tool
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    using Ralleno.Common.Enums;
    using Ralleno.Controllers;
    using Ralleno.Entities.Catalog;
    using Ralleno.Managers;

    public class Controller : MonoBehaviour
    {
        public Controller()
        {
        }

        private void Awake()
        {
            AssetBundleManager.CleanGlobalWaiting();
        }

        public void OnStartClick()
        {
            StartCoroutine(Proceed());
        }

        private IEnumerator Proceed()
        {
            // Counts items only for the log, so the first item logs as 1.
            int index = 0;

            foreach (var entry in CatalogController.Instance.GetAllItems())
            {
                Item item = entry.Value;

                index++;
                Debug.Log("Start Process: " + index);

                // Yielding the nested coroutine suspends Proceed until that item's coroutine has
                // ended, so no two items are ever prepared at once.
                yield return StartCoroutine(DowloadAssetBundle(item.Id));
            }
        }

        private IEnumerator DowloadAssetBundle(long itemId)
        {
            // Each item waits a quarter second before its requests, so N items take at least N ×
            // 0.25 s: 40 items take at least 10 seconds.
            yield return new WaitForSeconds(0.25f);

            List<Asset> assets = CatalogController.Instance.GetAssets(itemId);

            // DisplayType is compared with the enum member's name as a string, so only an exact,
            // case-sensitive match selects an asset.
            List<Asset> previews = assets.Where(x => x.DisplayType == ItemDisplayType.ST.ToString()).ToList();
            List<string> previewsAssetsIds = new List<string>();

            foreach (Asset preview in previews)
            {
                if (preview != null)
                {
                    previewsAssetsIds.Add(preview.Id.ToString());
                }
            }

            if (previewsAssetsIds.Count > 0)
            {
                string previewsAssetBundleUrl = UrlManager.BuildAssetBundleUrl(itemId, AssetBundleType.Preview);
                var previewKeeper = new AssetBundleKeeper(itemId, previewsAssetBundleUrl, 1, previewsAssetsIds, OnAssetBundleDowloaded);
                AssetBundleLoader.Instance.Download(previewKeeper);
            }

            List<Asset> items = assets.Where(x => x.DisplayType == ItemDisplayType.AP.ToString()).ToList();
            List<string> itemsAssetsIds = new List<string>();

            foreach (Asset item in items)
            {
                if (item != null)
                {
                    itemsAssetsIds.Add(item.Id.ToString());
                }
            }

            if (itemsAssetsIds.Count > 0)
            {
                string itemsAssetBundleUrl = UrlManager.BuildAssetBundleUrl(itemId, AssetBundleType.Item);
                var itemKeeper = new AssetBundleKeeper(itemId, itemsAssetBundleUrl, 1, itemsAssetsIds, OnAssetBundleDowloaded);
                AssetBundleLoader.Instance.Download(itemKeeper);
            }

            // The query accepts SR and DR assets, but the check below keeps only SR ones, so an
            // item whose store assets are all DR requests no store bundle.
            List<Asset> stores = assets.Where(x => x.DisplayType == ItemDisplayType.SR.ToString() || x.DisplayType == ItemDisplayType.DR.ToString()).ToList();
            List<string> storesAssetsIds = new List<string>();

            foreach (Asset store in stores)
            {
                if (store != null)
                {
                    if (store.DisplayType == ItemDisplayType.SR.ToString())
                    {
                        // Version 3 adds two ids and version 1 adds one: asset 42 at version 3
                        // gives "42_0" and "42_1", and at version 1 gives "42". Any other version
                        // adds nothing.
                        switch (store.Version)
                        {
                            case 3:
                                storesAssetsIds.Add(store.Id + "_0");
                                storesAssetsIds.Add(store.Id + "_1");
                                break;

                            case 1:
                                storesAssetsIds.Add(store.Id.ToString());
                                break;

                            default:
                                break;
                        }
                    }
                }
            }

            if (storesAssetsIds.Count > 0)
            {
                string storeAssetBundleUrl = UrlManager.BuildAssetBundleUrl(itemId, AssetBundleType.Store);
                var storeKeeper = new AssetBundleKeeper(itemId, storeAssetBundleUrl, 1, storesAssetsIds, OnAssetBundleDowloaded);
                AssetBundleLoader.Instance.Download(storeKeeper);
            }
        }

        private void OnAssetBundleDowloaded(AssetBundleKeeper keeper)
        {
            // All three keepers above name this callback, so each bundle the loader reports back
            // is handed straight to Unload.
            AssetBundleManager.Unload(keeper, true);
        }
    }
}
