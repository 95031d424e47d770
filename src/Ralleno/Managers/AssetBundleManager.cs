/*
 * Process-wide static cache for downloaded asset bundles and the sprites loaded from them, plus
 * the bookkeeping the loader uses to share downloads. Bundles are keyed by a keeper's UniqueKey
 * and sprites by asset id alone, so two bundles holding the same asset name share one cache entry.
 * Processing holds keys being downloaded, Waiting holds keepers queued on those keys, and
 * GlobalWaiting counts outstanding requests and turns the transition blocker off when it reaches
 * zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Ralleno.Managers
{
    public static class AssetBundleManager
    {
        /// <summary>
        /// Keeps the url and version beside the bundle so ForceUnload and ForceClean can rebuild
        /// the key from them.
        /// </summary>
        public class AssetBundleReference
        {
            public AssetBundle AssetBundle;
            public uint Version;
            public string Url;

            public AssetBundleReference(string url, uint version)
            {
                Url = url;
                Version = version;
            }
        }

        public static HashSet<string> Processing { get; set; }
        public static List<AssetBundleKeeper> Waiting { get; set; }
        /// <summary>
        /// Not clamped: RemoveFromGlobalWaiting subtracts without a floor and treats any value at
        /// or below zero as idle.
        /// </summary>
        public static int GlobalWaiting { get; set; }
        public static Dictionary<string, AssetBundleReference> AssetBundleReferences;
        public static Dictionary<string, Sprite> AssetReferences;

        static AssetBundleManager()
        {
            Processing = new HashSet<string>();
            Waiting = new List<AssetBundleKeeper>();
            AssetBundleReferences = new Dictionary<string, AssetBundleReference>();
            AssetReferences = new Dictionary<string, Sprite>();
        }

        public static AssetBundle Get(string keyName)
        {
            AssetBundleReference bundleReference;
            // Returns null both for an unknown key and for a reference whose bundle ForceUnload
            // has released.
            return AssetBundleReferences.TryGetValue(keyName, out bundleReference) ? bundleReference.AssetBundle : null;
        }

        public static Sprite GetAsset(string keyName)
        {
            Sprite asset;
            return AssetReferences.TryGetValue(keyName, out asset) ? asset : null;
        }

        public static void AddToProcessing(string keyName)
        {
            Processing.Add(keyName);
        }

        public static void RemoveFromProcessing(string keyName)
        {
            Processing.Remove(keyName);
        }

        public static void AddToWaiting(AssetBundleKeeper keeper)
        {
            Waiting.Add(keeper);
        }

        public static void RemoveFromWaiting(AssetBundleKeeper keeper)
        {
            Waiting.Remove(keeper);
        }

        public static void AddToGlobalWaiting(int amount = 1)
        {
            GlobalWaiting += amount;
        }

        public static void RemoveFromGlobalWaiting(int amount = 1)
        {
            GlobalWaiting -= amount;
            // At or below zero the blocker is switched off, and each further call while idle
            // switches it off again.
            if (GlobalWaiting <= 0)
            {
                TransitionManager.Instance.SetBlockerState(false);
            }
        }

        public static void CleanGlobalWaiting()
        {
            GlobalWaiting = 0;
        }

        public static IEnumerator Download(string keyName, string url, uint version)
        {
            // Passing the version lets Unity's cache serve a bundle already stored at that
            // version, and the final 0 is the CRC argument.
            using (UnityWebRequest request = UnityWebRequest.GetAssetBundle(url, version, 0))
            {
                yield return request.Send();

                // A network error lowers GlobalWaiting here and stores nothing, so the caller
                // finds no bundle under keyName.
                if (request.isNetworkError)
                {
                    RemoveFromGlobalWaiting();
                    Debug.Log(request.error);
                }
                else
                {
                    var bundle = ((DownloadHandlerAssetBundle)request.downloadHandler).assetBundle;
                    // A null bundle also stores nothing and leaves GlobalWaiting unchanged.
                    if (bundle == null)
                    {
                        yield break;
                    }

                    var reference = new AssetBundleReference(url, version) { AssetBundle = bundle };
                    // A later download for the same key replaces the earlier reference.
                    if (AssetBundleReferences.ContainsKey(keyName))
                    {
                        AssetBundleReferences[keyName] = reference;
                    }
                    else
                    {
                        AssetBundleReferences.Add(keyName, reference);
                    }
                }
            }
        }

        public static IEnumerator DownloadAsset(AssetBundle bundle, string name)
        {
            if (bundle == null)
            {
                yield break;
            }

            // Asks the bundle for a Sprite with this name. When none exists the request's asset is
            // null and the cache is not touched.
            var request = bundle.LoadAssetAsync(name, typeof(Sprite));
            yield return request;
            if (request == null || request.asset == null)
            {
                yield break;
            }

            Sprite sprite = request.asset as Sprite;
            if (AssetReferences.ContainsKey(name))
            {
                AssetReferences[name] = sprite;
            }
            else
            {
                AssetReferences.Add(name, sprite);
            }
        }

        public static void Unload(AssetBundleKeeper keeper, bool allObjects = true)
        {
            AssetBundleReference reference;
            if (!AssetBundleReferences.TryGetValue(keeper.UniqueKey, out reference))
            {
                return;
            }

            // Unload(true) also destroys objects already loaded from the bundle, which is why this
            // keeper's sprite cache entries are dropped only in that case.
            reference.AssetBundle.Unload(allObjects);
            reference.AssetBundle = null;
            RemoveFromProcessing(keeper.UniqueKey);
            // Only this keeper leaves Waiting, and other keepers on the same key stay queued.
            RemoveFromWaiting(keeper);
            AssetBundleReferences.Remove(keeper.UniqueKey);
            if (!allObjects)
            {
                return;
            }

            foreach (var assetId in keeper.AssetsIds)
            {
                if (AssetReferences.ContainsKey(assetId))
                {
                    AssetReferences.Remove(assetId);
                }
            }
        }

        public static void ForceClean()
        {
            // ForceUnload changes only the reference objects, not the dictionary, so the
            // enumeration stays valid.
            foreach (var reference in AssetBundleReferences)
            {
                ForceUnload(reference.Value.Url, reference.Value.Version);
            }
            // Each collection is replaced with a new empty one, and GlobalWaiting is not reset
            // here.
            CleanReferences();
            CleanAssets();
            CleanProcessing();
            CleanWaiting();
        }

        public static void ForceUnload(string url, uint version)
        {
            var key = url + version;
            AssetBundleReference reference;
            if (!AssetBundleReferences.TryGetValue(key, out reference))
            {
                return;
            }

            // The entry stays in AssetBundleReferences with a null bundle, so Get returns null for
            // it until CleanReferences runs or a new download replaces it.
            reference.AssetBundle.Unload(true);
            reference.AssetBundle = null;
        }

        public static void CleanReferences()
        {
            AssetBundleReferences = new Dictionary<string, AssetBundleReference>();
        }

        public static void CleanProcessing()
        {
            Processing = new HashSet<string>();
        }

        public static void CleanWaiting()
        {
            Waiting = new List<AssetBundleKeeper>();
        }

        public static void CleanAssets()
        {
            AssetReferences = new Dictionary<string, Sprite>();
        }
    }
}
