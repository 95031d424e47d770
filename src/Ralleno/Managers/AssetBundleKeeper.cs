/*
 * Holds one request for sprites out of an asset bundle: where the bundle lives, which asset ids to
 * load, the sprites once loaded, and the callbacks and optional object or catalog item that go
 * with it. AssetBundleLoader fills Assets and calls Callback. AssetBundleManager uses UniqueKey to
 * share one downloaded bundle among keepers and to find it again when unloading.
 */
using System.Collections.Generic;
using Ralleno.Entities.Catalog;
using UnityEngine;
using UnityEngine.Events;
using Item = Ralleno.Entities.Catalog.Item;

namespace Ralleno.Managers
{
    public class AssetBundleKeeper
    {
        public long Id;
        public string Url;
        public uint Version;

        /// <summary>
        /// Url followed by Version, so "bundles/hat" with 2 gives "bundles/hat2". Keepers with
        /// equal keys share one download, and AssetBundleManager.ForceUnload rebuilds the key the
        /// same way.
        /// </summary>
        public string UniqueKey;

        /// <summary>
        /// Filled by asset id as sprites load, and a sprite that cannot be found leaves its id
        /// absent.
        /// </summary>
        public Dictionary<string, Sprite> Assets;
        /// <summary>
        /// The same list the caller passed. The loader calls Last() on it, so it must hold at least
        /// one id.
        /// </summary>
        public List<string> AssetsIds;
        /// <summary>
        /// Called with this keeper once the loader reaches the last id in AssetsIds. It may be
        /// null.
        /// </summary>
        public UnityAction<AssetBundleKeeper> Callback;
        public UnityAction<AssetBundleKeeper, float> ProgressCallback;
        public GameObject GameObject;
        public Item Item;

        /// <summary>
        /// Every overload sets the same core fields and computes UniqueKey. The later overloads add
        /// callbacks, an Item or a GameObject and leave the other fields null.
        /// </summary>
        public AssetBundleKeeper(long bundleId, string bundleUrl, uint bundleVersion, List<string> idsOfAssets)
        {
            Assets = new Dictionary<string, Sprite>();
            Id = bundleId;
            Url = bundleUrl;
            Version = bundleVersion;
            UniqueKey = Url + Version;
            AssetsIds = idsOfAssets;
        }

        public AssetBundleKeeper(long bundleId, string bundleUrl, uint bundleVersion, List<string> idsOfAssets, UnityAction<AssetBundleKeeper> onCompleteCallback)
        {
            Assets = new Dictionary<string, Sprite>();
            Id = bundleId;
            Url = bundleUrl;
            Version = bundleVersion;
            UniqueKey = Url + Version;
            AssetsIds = idsOfAssets;
            Callback = onCompleteCallback;
        }

        public AssetBundleKeeper(long bundleId, string bundleUrl, uint bundleVersion, List<string> idsOfAssets,
            UnityAction<AssetBundleKeeper> onCompleteCallback, Item item)
        {
            Assets = new Dictionary<string, Sprite>();
            Id = bundleId;
            Url = bundleUrl;
            Version = bundleVersion;
            UniqueKey = Url + Version;
            AssetsIds = idsOfAssets;
            Callback = onCompleteCallback;
            Item = item;
        }

        public AssetBundleKeeper(long bundleId, string bundleUrl, uint bundleVersion, List<string> idsOfAssets,
            UnityAction<AssetBundleKeeper> onCompleteCallback, GameObject optionalGameObject)
        {
            Assets = new Dictionary<string, Sprite>();
            Id = bundleId;
            Url = bundleUrl;
            Version = bundleVersion;
            UniqueKey = Url + Version;
            AssetsIds = idsOfAssets;
            Callback = onCompleteCallback;
            GameObject = optionalGameObject;
        }

        public AssetBundleKeeper(long bundleId, string bundleUrl, uint bundleVersion, List<string> idsOfAssets,
            UnityAction<AssetBundleKeeper> onCompleteCallback, UnityAction<AssetBundleKeeper, float> onProgressCallback)
        {
            Assets = new Dictionary<string, Sprite>();
            Id = bundleId;
            Url = bundleUrl;
            Version = bundleVersion;
            UniqueKey = Url + Version;
            AssetsIds = idsOfAssets;
            Callback = onCompleteCallback;
            ProgressCallback = onProgressCallback;
        }

        public AssetBundleKeeper(long bundleId, string bundleUrl, uint bundleVersion, List<string> idsOfAssets,
            UnityAction<AssetBundleKeeper> onCompleteCallback, UnityAction<AssetBundleKeeper, float> onProgressCallback,
            GameObject optionalGameObject)
        {
            Assets = new Dictionary<string, Sprite>();
            Id = bundleId;
            Url = bundleUrl;
            Version = bundleVersion;
            UniqueKey = Url + Version;
            AssetsIds = idsOfAssets;
            Callback = onCompleteCallback;
            ProgressCallback = onProgressCallback;
            GameObject = optionalGameObject;
        }
    }
}
