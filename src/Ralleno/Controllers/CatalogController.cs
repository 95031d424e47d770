/*
 * Keeps a local SQLite copy of the item catalogue and answers item and asset lookups from it. On
 * first run PrepareDatabase copies the bundled database file into the persistent cache folder
 * using a read method chosen per platform. Initilize then opens that copy into the shared _db
 * connection, which every query method reads. Upgrade reads the stored version, asks the server
 * for changes since that version, and runs the returned text one line per SQL statement. Query
 * methods build SQL strings, map rows through PackItem and PackAsset, and on any exception log it
 * and return what they had gathered.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.IO;
using Newtonsoft.Json;
using UnityEngine.Networking;
using Ralleno.Entities;
using Ralleno.Entities.Catalog;
using Ralleno.Managers;
using Ralleno.Common;

namespace Ralleno.Controllers
{
    public class CatalogController : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake by the first instance. Any later instance destroys its own GameObject,
        /// so this keeps pointing at the survivor across scene loads.
        /// </summary>
        public static CatalogController Instance { get; private set; }
        public string DatabaseFile;
        /// <summary>
        /// Folder for the working copy. It is joined to DatabaseFile by plain concatenation, so it
        /// must end with a slash, as the value set in Awake does.
        /// </summary>
        public string CachedDatabasePath;

        /// <summary>
        /// Connection created by Initilize and closed in OnDestroy. Every query and the update run
        /// on it, so they depend on Initilize having been called.
        /// </summary>
        private SQLiteDB _db;

        /// <summary>
        /// Holds the server's error from a non-200 update response. It is set just before the user
        /// is logged out.
        /// </summary>
        public Error Error { get; set; }

        private void Awake()
        {
            // Only one controller may live. A second copy arriving with a new scene removes itself
            // before it can overwrite Instance or the paths.
            if (CatalogController.Instance != null && CatalogController.Instance != this)
            {
                Destroy(this.gameObject);
                return;
            }

            CatalogController.Instance = this;
            DontDestroyOnLoad(this.gameObject);

            DatabaseFile = "catalogue.db";
            // The cache path sits under persistentDataPath, which survives app restarts, so a copy
            // written once is reused on later launches.
            CachedDatabasePath = Application.persistentDataPath + "/Cache/Dadabases/";
        }

        /// <summary>
        /// Runs PrepareDatabase as a coroutine. The callback fires once the cached file exists. It
        /// does not fire when no bundled bytes could be read.
        /// </summary>
        public void CopyDatabase(UnityEngine.Events.UnityAction callback)
        {
            StartCoroutine(PrepareDatabase(callback));
        }

        private void OnDestroy()
        {
            // _db is null if Initilize never ran, so Close is only called on a connection that was
            // opened.
            if (_db != null)
            {
                _db.Close();
            }
        }

        /// <summary>
        /// Opens the file that PrepareDatabase put in place. Call it from CopyDatabase's callback
        /// so the copy exists before it is opened.
        /// </summary>
        public void Initilize()
        {
            _db = new SQLiteDB();
            _db.Open(CachedDatabasePath + DatabaseFile);
        }

        /// <summary>
        /// Shows a task indicator, then either starts the server update or, when no valid version
        /// is found, logs out and goes back to the login scene. In that branch the callback is
        /// never invoked.
        /// </summary>
        public void Upgrade(UnityEngine.Events.UnityAction callback)
        {
            TaskManager.Instance.Show("Update catalog");

            var version = GetDatabaseVersion();

            // GetDatabaseVersion returns 0 both when the version table has no row and when the
            // query throws, so either case ends here.
            if (version == 0)
            {
                Debug.Log("Wrong database version.");

                Auth.LogOut();

                TransitionManager.Scene.Login.LoadScene();
            }
            else
            {
                StartCoroutine(GetDatabaseUpdateCoroutine(version, callback));
            }
        }

        private IEnumerator PrepareDatabase(UnityEngine.Events.UnityAction callback)
        {
            string filename = this.CachedDatabasePath + this.DatabaseFile;

            // Yields one frame before touching the file system. The rest of the work runs on the
            // next frame, not inside the caller's frame.
            yield return 0;

            // The bundled file is copied only when no cached copy exists. An existing copy is
            // kept, with any updates already applied to it.
            if (!File.Exists(filename))
            {
                // Create Cache Dir
                Directory.CreateDirectory(this.CachedDatabasePath);
                
                Byte[] bytes = null;

                if (Application.platform == RuntimePlatform.OSXEditor)
                {
                    string dbpath = "file://" + Application.streamingAssetsPath + "/" + this.DatabaseFile;
                    WWW www = new WWW(dbpath);
                    yield return www;

                    bytes = www.bytes;
                }
                else if (Application.platform == RuntimePlatform.WebGLPlayer)
                {
                    // On WebGL a relative URL is used, so the request resolves against the page
                    // that hosts the player.
                    string dbpath = "StreamingAssets/" + this.DatabaseFile;
                    WWW www = new WWW(dbpath);
                    yield return www;

                    bytes = www.bytes;
                }
                else if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    // On iOS the bundled file sits under the app's Raw folder and is read straight
                    // from disk. A read failure is only logged, which leaves bytes null.
                    string filePath = Application.dataPath + "/Raw/" + this.DatabaseFile;
                    FileStream fs = null;
                    try
                    {
                        fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                        bytes = new byte[fs.Length];
                        fs.Read(bytes, 0, (int)fs.Length);
                    }
                    catch (Exception ex)
                    {
                        Debug.Log(ex.Message);
                    }
                    finally
                    {
                        if (fs != null) fs.Close();
                    }
                }
                else if (Application.platform == RuntimePlatform.Android)
                {
                    string dbpath = Application.streamingAssetsPath + "/" + this.DatabaseFile;
                    WWW www = new WWW(dbpath);
                    yield return www;

                    bytes = www.bytes;
                }

                // bytes stays null on any platform not listed above and after an iOS read failure.
                // The coroutine then stops without invoking the callback.
                if (bytes == null)
                {
                    yield break;
                }

                FileStream fStream = null;

                try
                {
                    // FileMode.Create truncates any existing file. A write error is only logged,
                    // and the callback below still runs, even if the file is partial or missing.
                    fStream = new FileStream(filename, FileMode.Create, FileAccess.Write);
                    fStream.Write(bytes, 0, bytes.Length);
                }
                catch (Exception ex)
                {
                    Debug.Log(ex.Message);
                }
                finally
                {
                    if (fStream != null) fStream.Close();
                }

                if (callback != null) callback.Invoke();
            }
            else 
            {
                if (callback != null) callback.Invoke();
            }
        }

        /// <summary>
        /// Requests catalogue changes newer than the given version. Depending on the outcome it
        /// either applies them, carries on without them, or sends the user to login.
        /// </summary>
        private IEnumerator GetDatabaseUpdateCoroutine(long version, UnityEngine.Events.UnityAction callback)
        {
            var uriParameters = new Dictionary<string, string>();
            // The version goes out as the "version" parameter. For example, a stored id of 42
            // becomes the string "42".
            uriParameters.Add("version", version.ToString());
            var url = UrlManager.BuildApiUrl(UrlManager.Catalog, uriParameters);

			using (UnityWebRequest request = UnityWebRequest.Get(url))
            {
                yield return request.Send();

                // A network failure leaves the local catalogue as it is and lets the caller
                // continue through the callback.
                if (request.isNetworkError)
                {
                    Debug.Log(request.error);

                    if (callback != null) callback.Invoke();
                }
                else
                {
                    try
                    {
						if (request.responseCode == 200)
						{
							var sql = request.downloadHandler.text;

							// An empty 200 body means there are no changes, so nothing is run
							// against the database.
							if (string.IsNullOrEmpty(sql))
							{
								Debug.Log("Nothing to update in the local catalogue database");

								if (callback != null) callback.Invoke();
							}
							else
							{
								UpdateDatabase(sql, callback);
							}
						}
						else
						{
							Debug.Log(request.downloadHandler.text);

							// A non-200 body is expected to be JSON with an "error" object, which
							// is parsed through ErrorResponse.
							var error = JsonConvert.DeserializeObject<ErrorResponse>(request.downloadHandler.text);
							this.Error = error.error;

							Auth.LogOut();

							TransitionManager.Scene.Login.LoadScene();
						}
                    }
                    catch (Exception e)
                    {
                        // This also catches a non-200 body that is not valid error JSON. In that
                        // case the caller continues instead of being logged out.
                        if (callback != null) callback.Invoke();

                        Debug.Log(e.Message);
                    }
                }
            }

            yield break;
        }

        /// <summary>
        /// Executes the update text against _db, one line per SQL statement. The callback is
        /// invoked in every case.
        /// </summary>
        private void UpdateDatabase(string sql, UnityEngine.Events.UnityAction callback)
        {
            try
            {
                using (var sr = new StringReader(sql))
                {
                    string strCmd;

                    // Each line is prepared and stepped once as a single statement. Lines run in
                    // order, so later lines can depend on tables or rows created by earlier ones.
                    while ((strCmd = sr.ReadLine()) != null)
                    {
                        SQLiteQuery qobj = new SQLiteQuery(_db, strCmd);
                        try
                        {
                            qobj.Step();
                        }
                        finally
                        {
                            // The statement is released even when Step throws. The exception then
                            // reaches the outer catch, which skips all remaining lines. For input
                            // "A\nB\nC" where B fails, A stays applied and C is never run.
                            qobj.Release();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }
            finally
            {
                // Runs after success and failure alike, so the caller always continues once the
                // update ends.
                if (callback != null) callback.Invoke();
            }
        }

        /// <summary>
        /// Reads the catalogue version from the first row of mobiledb_version. Returns 0 when there
        /// is no row or the query fails.
        /// </summary>
        public long GetDatabaseVersion()
        {
            long id = 0;

            try
            {
                string strCmd = "SELECT id FROM mobiledb_version limit 1;";
                SQLiteQuery qobj = new SQLiteQuery(_db, strCmd);

                while (qobj.Step())
                {
                    id = qobj.GetLong("id");
                }

                qobj.Release();
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }

            return id;
        }

        /// <summary>
        /// Loads one item row and its hair version info. The result is a default-constructed Item
        /// when the id does not exist or a query throws.
        /// </summary>
        public Item GetItem(long id)
        {
            var item = new Item();

            try 
            {
                string strCmd = string.Format("SELECT * FROM mobiledb_item WHERE id = {0};", id);
                SQLiteQuery qobj = new SQLiteQuery(_db, strCmd);

                // If no row matches, item stays the empty Item created above. If rows repeat, the
                // last one wins.
                while (qobj.Step())
                {
                    item = PackItem(qobj);
                }

                qobj.Release();
                
                // Get HairVersionInfo
                strCmd = string.Format("SELECT * FROM mobiledb_hair_item WHERE id = {0};", id);
                qobj = new SQLiteQuery(_db, strCmd);

                while (qobj.Step())
                {
                    string info = qobj.GetString("info");
                    // The info column holds JSON: a map from string keys to HairVersionInfo. A
                    // parse error aborts the method but keeps the item fields already read.
                    Dictionary<string, HairVersionInfo> dict = JsonConvert.DeserializeObject<Dictionary<string, HairVersionInfo>>(info);
                    item.HairVersionInfo = dict;
                }

                qobj.Release();
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }

            return item;
        }

        /// <summary>
        /// Loads several items by id, then attaches their assets and hair version info in two more
        /// queries that reuse the same id filter.
        /// </summary>
        public Dictionary<long, Item> GetItems(List<long> ids)
        {
            Dictionary<long, Item> items = new Dictionary<long, Item>();

            try 
            {
				// Ids become a comma list for the IN clause. For example, [3, 7] gives "in (3,7)".
				string filter = string.Join(",", ids.Select(x => x.ToString()).ToArray());
				
                string strCmd = string.Format("SELECT * FROM mobiledb_item WHERE id in ({0});", filter);
                SQLiteQuery qobj = new SQLiteQuery(_db, strCmd);

                while (qobj.Step())
                {
                    var item = PackItem(qobj);
                    // Dictionary.Add throws on a repeated id. The catch below then returns only
                    // the items gathered so far.
                    items.Add(item.Id, item);
                }
                
                qobj.Release();
                
                // Get assets
                strCmd = string.Format("SELECT * FROM mobiledb_item_asset WHERE itemId in ({0});", filter);
                qobj = new SQLiteQuery(_db, strCmd);

                while (qobj.Step())
                {
                    var asset = PackAsset(qobj);

                    // Asset rows whose item was not loaded are skipped, so no entry is ever
                    // created for them.
                    if (items.ContainsKey(asset.ItemId))
                        items[asset.ItemId].Assets.Add(asset);
                }

                qobj.Release();

                // Get HairVersionInfo
                strCmd = string.Format("SELECT * FROM mobiledb_hair_item WHERE id in ({0});", filter);
                qobj = new SQLiteQuery(_db, strCmd);

                while (qobj.Step())
                {
                    var id = qobj.GetLong("id");
                    string info = qobj.GetString("info");
                    // Unlike GetItemsByCategory, one bad info value here ends the whole method,
                    // and later rows get no hair info.
                    Dictionary<string, HairVersionInfo> dict = JsonConvert.DeserializeObject<Dictionary<string, HairVersionInfo>>(info);

                    if (items.ContainsKey(id))
                        items[id].HairVersionInfo = dict;
                }

                qobj.Release();
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }

            return items;
        }

        /// <summary>
        /// Narrows the given ids to those in one category. The filter is built the same way as in
        /// GetItems, and only ids are returned, not full items.
        /// </summary>
        public List<long> GetUserItemsByCategory(List<long> ids, int category)
        {
            var items = new List<long>();

            try 
            {
				string filter = string.Join(",", ids.Select(x => x.ToString()).ToArray());
                string strCmd = "SELECT id FROM mobiledb_item WHERE id in (" + filter + ") AND category = " + category + ";";
                SQLiteQuery qobj = new SQLiteQuery(_db, strCmd);

                while (qobj.Step())
                {
                    var item = qobj.GetLong("id");
                    items.Add(item);
                }

                qobj.Release();
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }

            return items;
        }

        /// <summary>
        /// Returns the ids of every item in a category, in database order.
        /// </summary>
        public List<long> GetIdsByCategory(int category)
        {
            var items = new List<long>();

            try 
            {
                string strCmd = "SELECT id FROM mobiledb_item WHERE category = " + category + ";";
                SQLiteQuery qobj = new SQLiteQuery(_db, strCmd);

                while (qobj.Step())
                {
                    var item = qobj.GetLong("id");
                    items.Add(item);
                }

                qobj.Release();
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }

            return items;
        }

        /// <summary>
        /// Loads every item in a category with its assets. Hair version info is added only when
        /// asked for, which saves the third query.
        /// </summary>
        public Dictionary<long, Item> GetItemsByCategory(int category, bool hasHairVersionInfo = false)
        {
            Dictionary<long, Item> items = new Dictionary<long, Item>();

            try 
            {
                string strCmd = "SELECT * FROM mobiledb_item WHERE category = " + category + ";";
                SQLiteQuery qobj = new SQLiteQuery(_db, strCmd);

                while (qobj.Step())
                {
                    var item = PackItem(qobj);
                    items.Add(item.Id, item);
                }

                qobj.Release();

                // mobiledb_item.id is aliased as itemId and the asset columns are named
                // explicitly, so PackAsset finds the column names it reads. The NOTNULL filter
                // drops join rows for items without assets.
                strCmd = "SELECT mobiledb_item.id as itemId, mobiledb_item_asset.assetId, mobiledb_item_asset.displayType, mobiledb_item_asset.pieceId, mobiledb_item_asset.version, mobiledb_item_asset.offsetX, mobiledb_item_asset.offsetY FROM mobiledb_item LEFT JOIN mobiledb_item_asset ON mobiledb_item.id = mobiledb_item_asset.itemId WHERE mobiledb_item.category = " + category + " AND mobiledb_item_asset.assetId NOTNULL;";
                qobj = new SQLiteQuery(_db, strCmd);

                while (qobj.Step())
                {
                    var asset = PackAsset(qobj);

                    if (items.ContainsKey(asset.ItemId))
                        items[asset.ItemId].Assets.Add(asset);
                }

                qobj.Release();

                if (hasHairVersionInfo) {
                    strCmd = "SELECT mobiledb_item.id, mobiledb_hair_item.info FROM mobiledb_hair_item LEFT JOIN mobiledb_item ON mobiledb_hair_item.id = mobiledb_item.id WHERE mobiledb_item.category = " + category + ";";
                    qobj = new SQLiteQuery(_db, strCmd);

                    while (qobj.Step())
                    {
                        var id = qobj.GetLong("id");
                        string info = qobj.GetString("info");
                        // Each row is parsed in its own try, so bad JSON on one item is logged
                        // with its id and info, and the remaining items still get their data.
                        try {
                            Dictionary<string, HairVersionInfo> dict = JsonConvert.DeserializeObject<Dictionary<string, HairVersionInfo>>(info);
                            
                            if (items.ContainsKey(id))
                                items[id].HairVersionInfo = dict;
                        } catch (Exception e) {
                            Debug.Log (e.Message);
                            Debug.Log ("exception caused by item " + id + " with info: " + info);
                        }
                    }

                    qobj.Release();
                }
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }

            return items;
        }

        /// <summary>
        /// Same as GetItemsByCategory, but across several categories joined into one IN list.
        /// </summary>
        public Dictionary<long, Item> GetItemsByCategories(List<int> categories, bool hasHairVersionInfo = false)
        {
            Dictionary<long, Item> items = new Dictionary<long, Item>();

            try 
            {
                // For example, categories [1, 4] give the filter "1,4", which all three queries
                // reuse.
                string filter = string.Join(",", categories.Select(x => x.ToString()).ToArray());

                string strCmd = string.Format("SELECT * FROM mobiledb_item WHERE category in ({0});", filter);
                SQLiteQuery qobj = new SQLiteQuery(_db, strCmd);

                while (qobj.Step())
                {
                    var item = PackItem(qobj);
                    items.Add(item.Id, item);
                }

                qobj.Release();
				
				strCmd = string.Format("SELECT mobiledb_item.id as itemId, mobiledb_item_asset.assetId, mobiledb_item_asset.displayType, mobiledb_item_asset.pieceId, mobiledb_item_asset.version, mobiledb_item_asset.offsetX, mobiledb_item_asset.offsetY FROM mobiledb_item LEFT JOIN mobiledb_item_asset ON mobiledb_item.id = mobiledb_item_asset.itemId WHERE mobiledb_item.category in ({0}) AND mobiledb_item_asset.assetId NOTNULL;", filter);
                qobj = new SQLiteQuery(_db, strCmd);

                while (qobj.Step())
                {
                    var asset = PackAsset(qobj);

                    if (items.ContainsKey(asset.ItemId))
                        items[asset.ItemId].Assets.Add(asset);
                }

                qobj.Release();
                
                if (hasHairVersionInfo) {
                    // Get HairVersionInfo
                    strCmd = string.Format("SELECT mobiledb_item.id, mobiledb_hair_item.info FROM mobiledb_hair_item LEFT JOIN mobiledb_item ON mobiledb_hair_item.id = mobiledb_item.id WHERE mobiledb_item.category in ({0});", filter);
                    qobj = new SQLiteQuery(_db, strCmd);

                    while (qobj.Step())
                    {
                        var id = qobj.GetLong("id");
                        string info = qobj.GetString("info");

                        try {
                            Dictionary<string, HairVersionInfo> dict = JsonConvert.DeserializeObject<Dictionary<string, HairVersionInfo>>(info);
                            
                            if (items.ContainsKey(id))
                                items[id].HairVersionInfo = dict;
                        } catch (Exception e) {
                            Debug.Log (e.Message);
                            Debug.Log ("exception caused by item " + id + " with info: " + info);
                        }
                    }

                    qobj.Release();
                }
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }

            return items;
        }

        /// <summary>
        /// Reads every item row without assets or hair info. A duplicate id stops the read, as in
        /// GetItems.
        /// </summary>
        public Dictionary<long, Item> GetAllItems()
        {
            Dictionary<long, Item> items = new Dictionary<long, Item>();

            try 
            {
                string strCmd = "SELECT * FROM mobiledb_item;";
                SQLiteQuery qobj = new SQLiteQuery(_db, strCmd);

                while (qobj.Step())
                {
                    var item = PackItem(qobj);
                    items.Add(item.Id, item);
                }

                qobj.Release();
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }

            return items;
        }

        /// <summary>
        /// Returns all asset rows as a flat list, not grouped by item.
        /// </summary>
        public List<Asset> GetAllAssets()
        {
            List<Asset> assets = new List<Asset>();

            try 
            {
                string strCmd = "SELECT * FROM mobiledb_item_asset;";
                SQLiteQuery qobj = new SQLiteQuery(_db, strCmd);

                while (qobj.Step())
                {
                    var asset = PackAsset(qobj);
                    assets.Add(asset);
                }

                qobj.Release();
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }

            return assets;
        }

        /// <summary>
        /// Reads the assets of one item by itemId. An unknown id gives an empty list.
        /// </summary>
        public List<Asset> GetAssets(long id)
        {
            var assets = new List<Asset>();

            try 
            {
                // Get assets
                string strCmd = string.Format("SELECT * FROM mobiledb_item_asset WHERE itemId = {0};", id);
                SQLiteQuery qobj = new SQLiteQuery(_db, strCmd);

                while (qobj.Step())
                {
                    var asset = PackAsset(qobj);
                    assets.Add(asset);
                }

                qobj.Release();
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }

            return assets;
        }

        /// <summary>
        /// Combines GetItem and GetAssets. The asset list replaces whatever Assets the item had,
        /// even for an id that does not exist.
        /// </summary>
        public Item GetItemWithAssets(long id)
        {
            var item = new Item();

            try 
            {
                item = GetItem(id);
                item.Assets = GetAssets(id);
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }

            return item;
        }

        /// <summary>
        /// Maps the current row to an Item. Columns read through SafeGetInteger or SafeGetFloat
        /// become 0 when NULL, while the others are read directly. Flags are true only for the
        /// value 1, so a stored 2 reads as false.
        /// </summary>
        private static Item PackItem(SQLiteQuery query)
        {
            return new Item()
            {
                Id = query.GetLong("id"),
                Name = query.GetString("name"),
                Label = query.GetString("label"),
                Type = query.GetInteger("type"),
                Status = query.GetInteger("status"),
                Category = SafeGetInteger(query, "category"),
                CostInCredits = SafeGetInteger(query, "costInCredits"),
                OriginalCostInCredits = SafeGetInteger(query, "originalCostInCredits"),
                CostInCoins = SafeGetInteger(query, "costInCoins"), 
                OriginalCostInCoins = SafeGetInteger(query, "originalCostInCoins"), 
                RequiredLevel = query.GetInteger("requiredLevel"),
                Markup = SafeGetFloat(query, "markup"),
                IsPurchasable = query.GetInteger("isPurchasable") == 1,
                IsVip = query.GetInteger("isVip") == 1,
                IsVipGift = query.GetInteger("isVipGift") == 1,
                IsVipStore = query.GetInteger("isVipStore") == 1,
                IsVipDecor = query.GetInteger("isVipDecor") == 1,
                IsVipCollection = query.GetInteger("isVipCollection") == 1,
                IsPdd = query.GetInteger("isPdd") == 1, 
                MaxGoods = query.GetInteger("maxGoods"),
                GoodsOrientation = query.GetInteger("goodsOrientation"), 
                GraphicXAnchor = SafeGetInteger(query, "graphicXAnchor"),
                GraphicYAnchor = SafeGetInteger(query, "graphicYAnchor"),
                GridSlotsWidth = SafeGetInteger(query, "gridSlotsWidth"),
                GridSlotsHeight = SafeGetInteger(query, "gridSlotsHeight"), 
                GoodsContainerWidth = SafeGetInteger(query, "goodsContainerWidth"),
                GoodsContainerHeight = SafeGetInteger(query, "goodsContainerHeight"),
                GoodsContainerX = SafeGetFloat(query, "goodsContainerX"),
                GoodsContainerY = SafeGetFloat(query, "goodsContainerY"),
            };
        }

        /// <summary>
        /// Expects the columns itemId, assetId, displayType, pieceId, version, offsetX and offsetY.
        /// Any query feeding it must select or alias exactly these names.
        /// </summary>
        private static Asset PackAsset(SQLiteQuery query)
        {
            return new Asset()
            {
                ItemId = query.GetLong("itemId"),
                Id = query.GetInteger("assetId"),
                DisplayType = query.GetString("displayType"),
                PieceId = query.GetInteger("pieceId"),
                Version = query.GetInteger("version"),
                OffsetX = query.GetFloat("offsetX"),
                OffsetY = query.GetFloat("offsetY"),
            };
        }

        /// <summary>
        /// Each SafeGet helper checks IsNULL first. A NULL column returns the type's default (null,
        /// 0 or 0f) instead of being passed to the typed getter.
        /// </summary>
        private static string SafeGetString(SQLiteQuery query, string fieldName)
        {
            return !query.IsNULL(fieldName) ? query.GetString(fieldName) : null;
        }

        private static int SafeGetInteger(SQLiteQuery query, string fieldName)
        {
            return !query.IsNULL(fieldName) ? query.GetInteger(fieldName) : 0;
        }

        private static long SafeGetLong(SQLiteQuery query, string fieldName)
        {
            return !query.IsNULL(fieldName) ? query.GetLong(fieldName) : 0;
        }

        private static float SafeGetFloat(SQLiteQuery query, string fieldName)
        {
            return !query.IsNULL(fieldName) ? query.GetFloat(fieldName) : 0f;
        }

        /// <summary>
        /// Shape of the server's error JSON: a single "error" field.
        /// </summary>
        private class ErrorResponse
        {
            public Error error;
        }
    }
}
