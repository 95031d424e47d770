/*
 * Turns endpoint names into full addresses under one server root. Server is resolved first, then
 * each builder appends a fixed path: /api/ with the endpoint and an escaped query, /bundles/ with
 * platform, bundle type and id, or /cdn/ with a relative path. The root loses any trailing '/', so
 * the joins never double it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Ralleno.Common.Enums;
using UnityEngine;

namespace Ralleno.Managers
{
    /// <summary>
    /// Builds the addresses of the game's server: the API, the asset bundles and the CDN. The server's address comes
    /// from StreamingAssets/settings.json; the environment setting GAME_SERVER_URL, when set, takes its place.
    /// </summary>
    public static class UrlManager
    {
        public const string ServerSetting = "GAME_SERVER_URL";

        /// <summary>
        /// Endpoint paths placed after "/api/"; their slashes are kept because the endpoint itself
        /// is not escaped.
        /// </summary>
        public const string Game = "game";
        public const string Catalog = "catalog";
        public const string Collections = "collections";
        public const string CollectionPurchase = "collection/purchase";
        public const string GuestRegister = "guest/register";
        public const string GuestLogin = "guest/login";
        public const string Malls = "malls";
        public const string Friends = "friends";
        public const string Neighbor = "neighbor";
        public const string Store = "store";
        public const string StoreBuyItem = "store/buy-item";
        public const string StoreFurniture = "store/furniture";
        public const string StoreGoodOnFurniture = "store/good-on-furniture";
        public const string StoreRestockGoodOnFurniture = "store/restock-good-on-furniture";
        public const string User = "user";
        public const string UserActionRelations = "user/action-relations";
        public const string UserAvatar = "user/avatar";
        public const string UserBuyHair = "user/buy-hair";
        public const string UserBuyMakeup = "user/buy-makeup";
        public const string UserBuySpins = "user/buy-spins";
        public const string UserBuyTokens = "user/buy-tokens";
        public const string UserCoinBalance = "user/coin-balance";
        public const string UserDailySpins = "user/daily-spins";
        public const string UserDeliveries = "user/deliveries";
        public const string UserFreeGift = "user/free-gift";
        public const string UserMysteryBox = "user/mystery-box";
        public const string UserPurchase = "user/purchase";
        public const string UserSpinWheel = "user/spin-wheel";
        public const string UserStockroom = "user/stockroom";
        public const string UserTutorial = "user/tutorial";

        private static string _server;

        public static string Server
        {
            get
            {
                // The environment setting is read on every call and never cached, so a change to
                // it takes effect on the next address built.
                var setting = Environment.GetEnvironmentVariable(ServerSetting);
                if (!string.IsNullOrEmpty(setting))
                {
                    return setting.TrimEnd('/');
                }

                if (_server == null)
                {
                    // The file is read only once and its "server" value cached in _server; a
                    // missing file or key throws here, on the first address built.
                    var file = Path.Combine(Application.streamingAssetsPath, "settings.json");
                    var settings = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(file));
                    _server = settings["server"].TrimEnd('/');
                }

                return _server;
            }
        }

        public static string BuildApiUrl(string endpoint, Dictionary<string, string> vars = null)
        {
            var url = Server + "/api/" + endpoint;

            if (vars != null && vars.Count > 0)
            {
                // Keys and values are escaped, and a null value becomes empty. Endpoint "neighbor"
                // with userId 5 and neighborId 9 gives Server +
                // "/api/neighbor?userId=5&neighborId=9", in the dictionary's enumeration order.
                url += "?" + string.Join("&", vars.Select(v => Uri.EscapeDataString(v.Key) + "=" + Uri.EscapeDataString(v.Value ?? string.Empty)).ToArray());
            }

            return url;
        }

        public static string BuildAssetBundleUrl(long id, AssetBundleType type)
        {
            // Platform and type names are lower-cased, so bundle 42 on Android comes from Server +
            // "/bundles/android/" + the type name + "/42".
            return Server + "/bundles/" + Settings.RuntimePlatform.ToLower() + "/" + type.ToString().ToLower() + "/" + id;
        }

        public static string BuildCdnUrl(string relativePath)
        {
            // Leading slashes are removed, so "/img/a.png" and "img/a.png" give the same address.
            return Server + "/cdn/" + relativePath.TrimStart('/');
        }
    }
}
