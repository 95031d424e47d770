/*
 * Scene-wide coroutine host that turns an AssetBundleKeeper into loaded sprites. Download counts
 * one global wait, then either reuses a bundle already stored in AssetBundleManager or downloads
 * it. Only one download per UniqueKey runs at a time, while other keepers for that key queue in
 * the manager's Waiting list. Loading then takes each asset id from the sprite cache or the bundle
 * and fires the keeper's callback after the last id.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

namespace Ralleno.Managers
{
    public class AssetBundleLoader : MonoBehaviour
    {
        public static AssetBundleLoader Instance { get; private set; }

        private void Awake()
        {
            // Keeps the first instance, and a later copy destroys its own object, so Instance
            // stays single across scene loads.
            if (Instance != null && Instance != this)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        public void Download(AssetBundleKeeper keeper)
        {
            // Counted before either branch and released after the last asset id, or in bulk when
            // the download fails.
            AssetBundleManager.AddToGlobalWaiting();
            if (AssetBundleManager.Get(keeper.UniqueKey) != null)
            {
                StartCoroutine(LoadAssetCoroutine(keeper));
            }
            else
            {
                StartCoroutine(DownloadCoroutine(keeper));
            }
        }

        public void StopAllDownloading()
        {
            StopAllCoroutines();
        }

        private IEnumerator DownloadCoroutine(AssetBundleKeeper keeper)
        {
            AssetBundleManager.AddToWaiting(keeper);
            // Another coroutine is already downloading this key, so this keeper stays in Waiting
            // and is served when that download finishes.
            if (AssetBundleManager.Processing.Contains(keeper.UniqueKey))
            {
                yield break;
            }

            AssetBundleManager.AddToProcessing(keeper.UniqueKey);
            yield return AssetBundleManager.Download(keeper.UniqueKey, keeper.Url, keeper.Version);
            if (AssetBundleManager.Get(keeper.UniqueKey) != null)
            {
                // Collects every keeper queued on this key, this one included, and loads their
                // assets one after another.
                var finished = AssetBundleManager.Waiting.Where(x => x.UniqueKey == keeper.UniqueKey).ToList();
                foreach (var ready in finished)
                {
                    AssetBundleManager.RemoveFromWaiting(ready);
                    AssetBundleManager.RemoveFromProcessing(keeper.UniqueKey);
                    yield return LoadAssetCoroutine(ready);
                }
            }
            else
            {
                // On failure each queued keeper is dropped without a callback, and the global
                // count falls by the number of keepers, so 3 queued requests lower it by 3.
                var failed = AssetBundleManager.Waiting.Where(x => x.UniqueKey == keeper.UniqueKey).ToList();
                failed.ForEach(AssetBundleManager.RemoveFromWaiting);
                AssetBundleManager.RemoveFromProcessing(keeper.UniqueKey);
                AssetBundleManager.RemoveFromGlobalWaiting(failed.Count);
            }
        }

        private IEnumerator LoadAssetCoroutine(AssetBundleKeeper keeper)
        {
            var bundle = AssetBundleManager.Get(keeper.UniqueKey);
            // Throws on an empty AssetsIds list.
            var last = keeper.AssetsIds.Last();
            foreach (var assetId in keeper.AssetsIds)
            {
                if (keeper.Assets.ContainsKey(assetId))
                {
                    yield return null;
                }

                var asset = AssetBundleManager.GetAsset(assetId);
                if (asset == null)
                {
                    // Loads the sprite from the bundle into the shared cache, then reads it back.
                    // A null bundle leaves the cache unchanged, and the asset is logged as
                    // missing.
                    yield return AssetBundleManager.DownloadAsset(bundle, assetId);
                    asset = AssetBundleManager.GetAsset(assetId);
                }
                if (asset != null)
                {
                    if (keeper.Assets.ContainsKey(assetId))
                    {
                        keeper.Assets[assetId] = asset;
                    }
                    else
                    {
                        keeper.Assets.Add(assetId, asset);
                    }
                }
                else
                {
                    Debug.Log("Doesn't exist asset_" + assetId + " for item_" + keeper.Id);
                }
                // Runs on the iteration whose id equals the last entry, whether or not its sprite
                // was found.
                if (assetId.Equals(last))
                {
                    AssetBundleManager.RemoveFromGlobalWaiting();
                    if (keeper.Callback != null)
                    {
                        keeper.Callback(keeper);
                    }
                }
            }
        }
    }
}
