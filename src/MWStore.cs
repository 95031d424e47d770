/*
 * Loads a store layout from the API and builds it in the scene: shelves on the grid, goods in
 * their slots, wallpaper, floor, counter and register, plus the item list for the store UI.
 * ShowStore or ShowNeighborStore requests the data, and its callback fetches every referenced
 * catalog item in one call into DataItems before placing anything, since InitializeShelf reads
 * goods from that map. Rendered wallpaper, floor and counter objects are tracked in
 * StoreStruct.Entities by subcategory so they can later be found, destroyed and replaced. The
 * Add/Remove/Set methods edit the loaded Store maps in memory while the user rearranges shelves or
 * previews customizations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Ralleno.Common;
using Ralleno.Common.Enums;
using Ralleno.Controllers;
using Ralleno.Managers;
using Ralleno.Entities;
using Ralleno.Entities.Catalog;

public class MWStore : MonoBehaviour
{
	/// <summary>
	/// Singleton reference, set in Awake by the first instance that wakes.
	/// </summary>
	public static MWStore Instance {get; private set;}

	/// <summary>
	/// Static, so the value lives outside any single MWStore instance and survives scene loads.
	/// </summary>
	public static Mall MallStoreData; // Mall data for entire scene (for mall store only)
	public static long NeighborId; // neighbor id from Mall screen. It seems to be used when user buys a shelf in his home

	public bool IsMallStore; // store context "Mall" (aka "Global store")
	public bool IsNeighborStore; // store context neighborhood aka "Other Shops"

	public AvatarDressingController AvatarDressing;

	public bool AvatarPlacedToTheCounter;

	public StoreStruct StoreStruct;
	public Transform StoreParent;

	/// <summary>
	/// Set from storeId or ownerId when a store is shown; compared against MallWithHangers and a
	/// fixed id that decides which mall store lists paid hairstyle services.
	/// </summary>
	public long OwnerId; // We need this field to differ user's store and others stores

	public int Floor;
	public int FloorsCount; // count of mall floors

	public Store Store;

	/// <summary>
	/// Guard against overlapping previews: set by SetCustomizationVisual and cleared once the
	/// wallpaper or floor sprites have been rendered, synchronously or after the bundle download.
	/// </summary>
	public bool ApplyingTemporaryCustomization = false;

	// Store ids that show hangers by default for each item instead of shelf with single slot
	public HashSet<long> MallWithHangers = new HashSet<long>()
	{
		900000000000505L,
		900000000000218L,
		900000000000084L
	};

	/// <summary>
	/// Catalog items for every id referenced by the loaded store, keyed by item id; rebuilt on each
	/// load and read by InitializeShelf to fill shelf slots.
	/// </summary>
	public Dictionary<long, Item> DataItems;

	/// <summary>
	/// Most recently created counter shelf; the register item is set into slot 1 of it.
	/// </summary>
	private MWShelf _counter;

    void Awake () 
	{
		// A duplicate destroys its own GameObject and returns before touching Instance, so the
		// first store keeps the singleton.
		if (Instance != null && Instance != this)
		{			
			Destroy(this.gameObject);
			return;
		}

		Instance = this;
		AssetBundleManager.CleanGlobalWaiting();
	}

    void Start ()
    {
        // Replaces any serialized list with an empty one; InitializeShelf and Render append to it
        // and DeleteCustomization removes from it.
        StoreStruct.Entities = new List<StoreStruct.StoreEntity>();
    }

    void OnDestroy()
    {
        if (AssetBundleLoader.Instance != null)
        {
            // Stops pending downloads on the shared loader so no bundle callback lands after this
            // store is gone.
            AssetBundleLoader.Instance.StopAllDownloading();
        }
    }

    public void ShowStore(long userId, long storeId, int floorId)
	{
		Floor = floorId;
		// For the user's own or mall store the store id doubles as the owner id used in later
		// checks.
		OwnerId = storeId;

		var parameters = new Dictionary<string, string>
		{
			{"userId", userId.ToString()},
			{"storeId", storeId.ToString()},
			{"floorId", floorId.ToString()},
			{"apiToken", Auth.AccessToken}
		};

		string url = UrlManager.BuildApiUrl(UrlManager.Store, parameters);

		StoreController.Instance.Get(url, OnGetSuccess);
	}

	private void OnGetSuccess(Store store)
	{
		Store = store;

		AvatarDressing.DressUpAvatar(UserController.Instance.User.Avatar);

		var itemsIds = new List<long>();

		// Shelves (aka placements, dancepole, table, hangers and so on)
		if (Store.Identifiers != null) {
			// Ids are gathered from all four maps first so the catalog is queried once; Distinct
			// drops items referenced several times.
			itemsIds.AddRange(Store.Identifiers.Values.ToList());
		}

		if (Store.Merchandise != null)
		{
			//decor shelves (kiosk, trash, lamp, flower, alt outlet)
			itemsIds.AddRange(Store.Merchandise.Where(item => !string.IsNullOrEmpty(item.Key)).Select(item => long.Parse(item.Key)).ToList());
		}

		// Hangers, dance poles and so on
		if (Store.Items != null) {
			itemsIds.AddRange(Store.Items.Values.ToList());
		}

		// Clothes inside the placements
		if (Store.Goods != null) {
			foreach (var d in Store.Goods) {
				itemsIds.AddRange(d.Value.Values.ToList());
			}
		}

		// The lookup must be complete before shelves are created, because InitializeShelf reads
		// goods from DataItems.
		DataItems = CatalogController.Instance.GetItems(itemsIds.Distinct().ToList());

		if (Store.Identifiers != null)
		{
			foreach (var keyValuePair in Store.Identifiers)
			{
				long itemId = keyValuePair.Value;

				// A shelf with no stored position, no catalog entry or a null catalog item is
				// skipped rather than placed.
				if (!Store.Positions.ContainsKey(keyValuePair.Key))
				{
					continue;
				}

				Position position  = Store.Positions[keyValuePair.Key];

				if (!DataItems.ContainsKey(itemId))
				{
					continue;
				}

				Item item = DataItems[itemId];
				if(item == null)
				{
					continue; 
				}

				// The stored GridY is shifted down one row on load, so a shelf saved at (4, 2) is
				// placed at grid cell (4, 3).
				InitializeShelf(position.GridX, position.GridY + 1, item, keyValuePair.Key);
			}
		}

		var decorItems = new List<Item>();

		if (Store.Merchandise != null)
		{
			//store shelves (kiosk, trash, lamp, flower, alt outlet)
			foreach (var keyValuePair in Store.Merchandise)
			{   // Merchandise is used to render preview for move mode
				if (string.IsNullOrEmpty(keyValuePair.Key))
				{
					continue;
				}

				// long.Parse throws on a key that is not numeric; only empty keys are filtered out
				// above.
				long itemId = long.Parse(keyValuePair.Key);

				if (!DataItems.ContainsKey(itemId))
				{
					continue;
				}

				Item item = DataItems[itemId];
				if(item == null)
				{
					continue; 
				}

				decorItems.Add(item);
			}
		}

		if (Store.Items != null)
		{
			foreach (var keyValuePair in Store.Items)
			{
				long itemId = keyValuePair.Value;
				if (!DataItems.ContainsKey(itemId))
				{
					continue;
				}

				Item item = DataItems[itemId];
				if(item == null)
				{
					continue; 
				}

				// Only purchasable items from Items reach the sale list; Merchandise items are
				// listed unconditionally.
				if (item.IsPurchasable)
				{
					decorItems.Add(item);
				}
			}
		}

		// Only for this mall store, paid hairstyles are added: the catalog is queried for the
		// HAIRSTYLE subcategory, items with Status 0 are dropped, and an item is listed if any of
		// its hair versions has a nonzero cost.
		if(IsMallStore && OwnerId == 58L)
		{
			var service = new List<int>{(int)ItemSubCategory.HAIRSTYLE};
			var items = CatalogController.Instance.GetItemsByCategories(service, true);
			
			foreach(var keyValuePair in items)
			{
				var item = keyValuePair.Value;

				if(item.Status == 0)
				{
					continue;
				}

				if(item.HairVersionInfo.Any(x => x.Value.Cost != 0))
				{	
					//service is paid
					decorItems.Add(item);
				}
			}

			// To show styles in the right order
			decorItems.Reverse();
		}

		if (IsMallStore || IsNeighborStore)
		{
			MWStoreUI.Instance.FillItemsView(decorItems);
		}

		CustomizeWallpaper(Store.Customization.Wallpaper);
		CustomizeFloor(Store.Customization.Floor);
		// Mall stores keep the scene's own counter and register; only other stores place them from
		// the customization data.
		if(!IsMallStore)
		{
			CustomizeCounter(Store.Customization.Counter);
			CustomizeRegister(Store.Customization.Register);
		}
	}

	public void ShowNeighborStore(long userId, long ownerId, int floorId)
	{
		Floor = floorId;
		OwnerId = ownerId;

		var parameters = new Dictionary<string, string>
		{
			{"userId", userId.ToString()},
			{"storeId", ownerId.ToString()},
			{"floorId", floorId.ToString()},
			{"apiToken", Auth.AccessToken}
		};

		string url = UrlManager.BuildApiUrl(UrlManager.Store, parameters);

		StoreController.Instance.Get(url, OnGetNeighborStoreSuccess);
	}

	private void OnGetNeighborStoreSuccess(Store store)
	{
		Store = store;

		// Same flow as OnGetSuccess, but dresses the neighbor's avatar, lists only Merchandise
		// items, and fills the UI regardless of the store flags.
		AvatarDressing.DressUpAvatar(NeighborController.Instance.User.Avatar);

		var itemsIds = new List<long>();

		// Shelves (aka placements, dancepole, table, hangers and so on)
		if (Store.Identifiers != null) {
			itemsIds.AddRange(Store.Identifiers.Values.ToList());
		}

		if (Store.Merchandise != null)
		{
			//decor shelves (kiosk, trash, lamp, flower, alt outlet)
			itemsIds.AddRange(Store.Merchandise.Where(item => !string.IsNullOrEmpty(item.Key)).Select(item => long.Parse(item.Key)).ToList());
		}

		// Hangers, dance poles and so on
		if (Store.Items != null) {
			itemsIds.AddRange(Store.Items.Values.ToList());
		}

		// Clothes inside of the placements
		if (Store.Goods != null) {
			foreach (var d in Store.Goods){
				itemsIds.AddRange(d.Value.Values.ToList());
			}
		}

		DataItems = CatalogController.Instance.GetItems(itemsIds.Distinct().ToList());

		if (Store.Identifiers != null)
		{
			foreach (var keyValuePair in Store.Identifiers)
			{
				long itemId = keyValuePair.Value;

				if (!Store.Positions.ContainsKey(keyValuePair.Key))
				{
					continue;
				}

				Position position  = Store.Positions[keyValuePair.Key];

				if (!DataItems.ContainsKey(itemId))
				{
					continue;
				}

				Item item = DataItems[itemId];
				if(item == null)
				{
					continue; 
				}

				InitializeShelf(position.GridX, position.GridY + 1, item, keyValuePair.Key);
			}
		}

		var decorItems = new List<Item>();

		if (Store.Merchandise != null)
		{
			//store shelves (kiosk, trash, lamp, flower, alt outlet)
			foreach (var keyValuePair in Store.Merchandise)
			{   // Merchandise is used to render preview for move mode
				if (string.IsNullOrEmpty(keyValuePair.Key))
				{
					continue;
				}

				long itemId = long.Parse(keyValuePair.Key);

				if (!DataItems.ContainsKey(itemId))
				{
					continue;
				}

				Item item = DataItems[itemId];
				if(item == null)
				{
					continue; 
				}

				decorItems.Add(item);
			}
		}

		MWStoreUI.Instance.FillItemsView(decorItems);

		CustomizeWallpaper(Store.Customization.Wallpaper);
		Debug.Log("aaaaaa");
		CustomizeFloor(Store.Customization.Floor);
		if(!IsMallStore)
		{
			CustomizeCounter(Store.Customization.Counter);
			CustomizeRegister(Store.Customization.Register);
		}
	}

	private void CustomizeWallpaper(long itemId)
	{
		var item = CatalogController.Instance.GetItemWithAssets(itemId);

		InitializeCustomization(item);
	}

	private void CustomizeFloor(long itemId)
	{
		var item = CatalogController.Instance.GetItemWithAssets(itemId);

		InitializeCustomization(item);
	}

	private void CustomizeCounter(long itemId)
	{
		var item = CatalogController.Instance.GetItemWithAssets(itemId);

		// The counter always goes on the last grid row at the stored CounterX, with an empty
		// identifier because it holds no goods.
		InitializeShelf(Store.Customization.CounterX, MWGrid.Instance.GridRows - 1, item, string.Empty);
	}

	private void CustomizeRegister(long itemId)
	{
		var item = CatalogController.Instance.GetItemWithAssets(itemId);

		// The register is placed only when no REGISTER entity is already tracked; this runs both
		// here and from InitializeShelf right after a counter is created.
		var entity = StoreStruct.Entities.FirstOrDefault(x => x.SubCategory == ItemSubCategory.REGISTER);
		if (entity == null)
		{
			_counter.SetItem(item, 1);
		}
	}
	
	// Store defaut wallpaper and floor
	private void InitializeCustomization(Item item)
	{
		var itemAsset = item.Assets.FirstOrDefault(x => x.DisplayType == ItemDisplayType.SR.ToString() | x.DisplayType == ItemDisplayType.DR.ToString());
		if (itemAsset == null)
		{
			return;
		}

		string url = UrlManager.BuildAssetBundleUrl(item.Id, AssetBundleType.Store);

		var assetsIds = new List<string>();
		// Asset ids are built only for SR: version 3 is split into two layers, so asset 42 yields
		// "42_0" and "42_1"; version 1 is a single image "42"; any other version or a DR asset
		// gets no ids and renders nothing.
		if (itemAsset.DisplayType == ItemDisplayType.SR.ToString())
		{
			switch (itemAsset.Version)
			{
				case 3: 
					assetsIds.Add(itemAsset.Id + "_0");
					assetsIds.Add(itemAsset.Id + "_1");
					break;
				case 1:
					assetsIds.Add(itemAsset.Id.ToString());
					break;
				default:
					assetsIds = new List<string>();
					break;
			}
		}
		
		if (SpriteManager.IsSpriteExistInClient(item.Id))
		{
			for (int index = 0; index < assetsIds.Count; index++)
			{
				string assetsId = assetsIds[index];
				// Local sprites live under Resources at Sprites/Items/{itemId}/Store/{assetId};
				// the loop index becomes the layer position in Render.
				Sprite sprite = Resources.Load<Sprite>("Sprites/Items/" + item.Id + "/Store/" + assetsId);

				Render(item, index, sprite);
			}

			ApplyingTemporaryCustomization = false;
		}
		else
		{
			// Asynchronous path: the flag stays set until OnAssetBundleDowloaded runs with the
			// same asset ids and item.
			var keeper = new AssetBundleKeeper(item.Id, url, 1u, assetsIds, OnAssetBundleDowloaded, item);
			AssetBundleLoader.Instance.Download(keeper);
		}
	}

	/// <summary>
	/// Creates a shelf, registers it on the grid at (x, y), and fills it: a counter is tracked and
	/// gets its register, then returns early; any other shelf takes goods from Store.Goods under
	/// its identifier.
	/// </summary>
	public MWShelf InitializeShelf(int x, int y, Item item, string identifier)
	{
		GameObject go = new GameObject();
		MWShelf shelf = go.AddComponent<MWShelf>();

		// The counter entity shares the shelf's renderer, so DeleteCustomization(COUNTER) destroys
		// the whole counter shelf object.
		if (item.Category == (int)ItemSubCategory.COUNTER)
		{
			_counter = shelf;
			StoreStruct.StoreEntity entity = new StoreStruct.StoreEntity();
			entity.Id = item.Id;
			entity.SubCategory = ItemSubCategory.COUNTER;
			entity.Renderer = shelf.Renderer;
			StoreStruct.Entities.Add(entity);
		}

		MWGrid.Instance.SetShelf(x, y, shelf, item, identifier);

		if (item.Category == (int)ItemSubCategory.COUNTER)
		{
			CustomizeRegister(Store.Customization.Register);

			return shelf;
		}

		if (Store.Goods.ContainsKey(identifier))
		{
			Dictionary<string, long> goods = Store.Goods[identifier];
			if (goods != null)
			{
				foreach (var good in goods)
				{
					// Goods keys are slot numbers; keys below 1 are skipped, and Convert.ToInt32
					// throws on a key that is not numeric.
					if (Convert.ToInt32(good.Key) < 1)
					{
						continue;
					}

					long itemId = good.Value;

					if (!DataItems.ContainsKey(itemId))
					{
						continue;
					}

					Item shopItem = DataItems[itemId];
					if(shopItem == null)
					{
						continue; 
					}

					MWStoreItem storeItem = shelf.SetItem(shopItem, Convert.ToInt32(good.Key));

					var key = storeItem.ID.ToString();

					// Stock count comes from Merchandise keyed by the placed item's ID; a missing
					// entry is created with quantity 1, so the shared map grows as shelves load.
					if (!Store.Merchandise.ContainsKey(key))
					{
						Store.Merchandise.Add(key, 1);
					}

					storeItem.Quantity = Store.Merchandise[key];
				}
			}
		}

		// Non-mall stores, and mall stores listed in MallWithHangers, get a hanger placed in every
		// slot from 0 to MaxGoods - 1 when the shelf is a hanger shelf.
		if (!IsMallStore || MallWithHangers.Contains(OwnerId))
		{
			// For hangers set not purchased hanger explicit
			for (int i = 0; i < shelf.MaxGoods; i++)
			{
				if (shelf.IsHanger)
				{
					shelf.PlaceHanger(i);
				}
			}
		}

		return shelf;
	}

	/// <summary>
	/// New identifier is the largest numeric key plus one, e.g. keys "1", "3", "7" give "8"; with
	/// no keys it stays "1". Keys are compared as numbers, so "10" beats "9". If Identifiers is
	/// null only the position is recorded.
	/// </summary>
	public string AddShelfIdentifier(long itemId, int gridX, int gridY)
	{
		string shelfIdentifier = "1";
		if (Store.Identifiers != null)
		{
			if(Store.Identifiers.Count > 0)
			{
				string lastIdentifier = Store.Identifiers.Keys.Select(int.Parse).Max().ToString();

				shelfIdentifier = (Int32.Parse(lastIdentifier) + 1).ToString();
			}

			if (!Store.Identifiers.ContainsKey(shelfIdentifier))
			{
				Store.Identifiers.Add(shelfIdentifier, itemId);
			}
		}

		// An existing position under this identifier is kept, not overwritten.
		if (!Store.Positions.ContainsKey(shelfIdentifier))
		{
			Position position = new Position();
			position.GridX = gridX;
			position.GridY = gridY;
			Store.Positions.Add(shelfIdentifier, position);
		}

		return shelfIdentifier;
	}

	/// <summary>
	/// Drops the shelf's id and position; goods recorded under the same identifier in Store.Goods
	/// stay.
	/// </summary>
	public void RemoveShelfIdentifier(string identifier)
	{
		if (Store.Identifiers.ContainsKey(identifier))
		{
			Store.Identifiers.Remove(identifier);
		}

		if (Store.Positions.ContainsKey(identifier))
		{
			Store.Positions.Remove(identifier);
		}
	}

	/// <summary>
	/// Upserts one slot of a shelf's goods map, creating the shelf's map when it is missing or
	/// null.
	/// </summary>
	public void AddGoodIdentifier(long itemId, string shelfIdentifier, string itemIdentifier)
	{
		if (!Store.Goods.ContainsKey(shelfIdentifier))
		{
			Store.Goods.Add(shelfIdentifier, new Dictionary<string, long>());
		}
		else
		{
			if (Store.Goods[shelfIdentifier] == null)
			{
				Store.Goods[shelfIdentifier] = new Dictionary<string, long>();
			}
		}

		if (!Store.Goods[shelfIdentifier].ContainsKey(itemIdentifier))
		{
			Store.Goods[shelfIdentifier].Add(itemIdentifier, itemId);
		}
		else
		{
			Store.Goods[shelfIdentifier][itemIdentifier] = itemId;
		}
	}

	public void RemoveGoodIdentifier(string shelfIdentifier, string itemIdentifier)
	{
		if (Store.Goods.ContainsKey(shelfIdentifier) && Store.Goods[shelfIdentifier].ContainsKey(itemIdentifier))
		{
			Store.Goods[shelfIdentifier].Remove(itemIdentifier);
		}
	}

	/// <summary>
	/// Stores x and y as given, replacing any existing position; nothing is stored when Positions
	/// is null. The load path adds 1 to GridY before placing a shelf.
	/// </summary>
	public void SetNewShelfPosition(string shelfIdentifier, int x, int y)
	{
		Position position = new Position();
		position.GridX = x;
		position.GridY = y;

		if (Store.Positions != null)
		{
			if (Store.Positions.ContainsKey(shelfIdentifier))
			{
				Store.Positions[shelfIdentifier] = position;
			}
			else
			{
				Store.Positions.Add(shelfIdentifier, position);
			}
		}
	}

	/// <summary>
	/// Changes only the saved customization ids and draws nothing; SCENES is treated as WALLPAPER
	/// and other categories are ignored.
	/// </summary>
	public void SetCustomizationStore(long itemId, ItemSubCategory category)
	{
		if (category == ItemSubCategory.SCENES)
			category = ItemSubCategory.WALLPAPER;
		
		switch (category)
		{
			case ItemSubCategory.WALLPAPER:
				Store.Customization.Wallpaper = itemId;
				break;
			case ItemSubCategory.FLOOR:
				Store.Customization.Floor = itemId;
				break;
			case ItemSubCategory.COUNTER:
				Store.Customization.Counter = itemId;
				break;
			case ItemSubCategory.REGISTER:
				Store.Customization.Register = itemId;
				break;
		}
	}

	public void SetCustomizationVisual(Item item, ItemSubCategory category)
	{
		if (category == ItemSubCategory.SCENES)
			category = ItemSubCategory.WALLPAPER;
		
		// While a previous preview is still being applied, further requests are dropped instead of
		// queued.
		if (ApplyingTemporaryCustomization)
		{
			return;
		}

		ApplyingTemporaryCustomization = true;

		DeleteCustomization(category);

		if (category == ItemSubCategory.COUNTER)
		{
			// Replacing the counter also removes the register, since the new counter shelf gets
			// its register from InitializeShelf.
			DeleteCustomization(ItemSubCategory.REGISTER);
		}

		switch (category)
		{
			case ItemSubCategory.FLOOR:
			case ItemSubCategory.WALLPAPER:
				InitializeCustomization(item);
				break;
			case ItemSubCategory.COUNTER:
				InitializeShelf(Store.Customization.CounterX, MWGrid.Instance.GridRows - 1, item, string.Empty);
				break;
			case ItemSubCategory.REGISTER:
				_counter.SetItem(item, 1);
				break;
			default:
				// Unsupported categories clear the flag at once, because nothing will be rendered
				// to clear it.
				ApplyingTemporaryCustomization = false;
				break;
		}
	}

	/// <summary>
	/// Destroys the GameObjects of every tracked entity in the category, then, when applyDefault is
	/// set, redraws it from the saved customization ids.
	/// </summary>
	public void DeleteCustomization(ItemSubCategory category, bool applyDefault = false)
	{
		if (category == ItemSubCategory.SCENES)
			category = ItemSubCategory.WALLPAPER;
		
		if (StoreStruct.Entities == null)
		{
			return;
		}

		List<StoreStruct.StoreEntity> entities = new List<StoreStruct.StoreEntity>();
		foreach (var entity in StoreStruct.Entities)
		{
			if (entity == null || entity.SubCategory != category)
			{
				continue;
			}
			
			Destroy(entity.Renderer.gameObject);

			entities.Add(entity);
		}
		// Removal happens after the loop because a List cannot be changed while it is being
		// enumerated.
		foreach (var entity in entities)
		{
			StoreStruct.Entities.Remove(entity);
		}

		if (applyDefault)
		{
			switch (category)
			{
				case ItemSubCategory.WALLPAPER:
					CustomizeWallpaper(Store.Customization.Wallpaper);
					break;
				case ItemSubCategory.SCENES:
					CustomizeWallpaper(Store.Customization.Wallpaper);
					break;
				case ItemSubCategory.FLOOR:
					CustomizeFloor(Store.Customization.Floor);
					break;
				case ItemSubCategory.COUNTER:
					CustomizeCounter(Store.Customization.Counter);
					break;
				case ItemSubCategory.REGISTER:
					CustomizeRegister(Store.Customization.Register);
					break;
			}
		}
	}

	/// <summary>
	/// Renders each downloaded layer with its index from the asset id list, so a missing layer is
	/// skipped without shifting the others; the preview flag is cleared even when the item is null.
	/// </summary>
	private void OnAssetBundleDowloaded(AssetBundleKeeper keeper)
	{
		var item = keeper.Item;
		if (item != null)
		{
			for (var i = 0; i < keeper.AssetsIds.Count; i++)
			{
				string assetsId = keeper.AssetsIds[i];
				var sprite = new Sprite();
				if (assetsId != null && !keeper.Assets.TryGetValue(assetsId, out sprite))
				{
					continue;
				}

				Render(item, i, sprite);
			}
		}

		ApplyingTemporaryCustomization = false;
	}

	private void Render(Item item, int index, Sprite sprite)
	{
		if (item == null)
			return;
		
		if (sprite == null)
			return;
		
		// Version 3 places each layer as its own object; version 1 tiles one image over a fixed
		// area. Other versions create an empty GameObject that is not tracked.
		var itemAsset = item.Assets.FirstOrDefault(x => x.DisplayType == ItemDisplayType.SR.ToString() | x.DisplayType == ItemDisplayType.DR.ToString());
		if (itemAsset == null)
		{
			return;
		}

		GameObject go = new GameObject();
		go.name = String.Format("{0} {1}_{2}",item.Category,  item.Id, index);
		SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
		Transform goTransform = go.GetComponent<Transform>();
		goTransform.SetParent(StoreParent);

		StoreStruct.StoreEntity entity = new StoreStruct.StoreEntity();
		entity.Id = item.Id;
		entity.SubCategory = (ItemSubCategory)item.Category;
		entity.Renderer = renderer;

		if (itemAsset.Version == 3) // Multilayers images
		{
			entity.Renderer.sprite = sprite;
			switch (item.Category)
			{
				case (int)ItemSubCategory.WALLPAPER:
					// Layers sit side by side 10.24 units apart at half scale; wallpaper
					// sortingOrder -1007 keeps it behind the floor at -1006.
					goTransform.localPosition = new Vector3(index * 10.24f, 0f, 0f);
					goTransform.localScale = Vector3.one * 0.5f;
					entity.Renderer.sortingOrder = -1007;
					break;
				case (int)ItemSubCategory.FLOOR:
					// The floor layer is raised from -4.6 by the sprite's half-height taken from
					// its bounds.
					goTransform.localPosition = new Vector3(index * 10.24f, -4.6f + entity.Renderer.sprite.bounds.extents.y, 0f);
					goTransform.localScale = Vector3.one * 0.5f;
					entity.Renderer.sortingOrder = -1006;
					break;
			}

			StoreStruct.Entities.Add(entity);
		}
		else if (itemAsset.Version == 1) // Single image
		{
			sprite.texture.wrapMode = TextureWrapMode.Repeat;

			// Scale stretches the sprite to 14.65 by 4.6 units whatever its size: a 512-pixel-wide
			// sprite at 100 pixels per unit has extents.x 2.56, giving 1465 / 256 / 2 ≈ 2.86, and
			// 5.12 × 2.86 ≈ 14.65.
			float extentsX = 1465f / (sprite.bounds.extents.x * 100f) / 2f;
			float extentsY = 460f / (sprite.bounds.extents.y * 100f) / 2f;

			entity.Renderer.material = Resources.Load<Material>("Materials/TiledBackground");
			// The _MainTex tiling is three times the object scale, and the Repeat wrap mode set
			// above lets the texture repeat instead of clamping.
			entity.Renderer.material.SetTextureScale("_MainTex", new Vector2(extentsX * 3f, extentsY * 3f));
			entity.Renderer.sprite = sprite;
			switch (item.Category)
			{
				case (int)ItemSubCategory.WALLPAPER:
					goTransform.localPosition = Vector3.zero;
					goTransform.localScale = new Vector3(extentsX, extentsY, 0);
					entity.Renderer.sortingOrder = -1007;
					break;
				case (int)ItemSubCategory.FLOOR:
					goTransform.localPosition = new Vector3(0f, -3.87f, 0);
					goTransform.localScale = new Vector3(extentsX, extentsY, 0);
					entity.Renderer.sortingOrder = -1006;
					break;
			}

			StoreStruct.Entities.Add(entity);
		}
	}

	public void PlaceAvatar(float x)
	{
		// Positions the avatar left of x by half its collider width plus 27, e.g. width 100 and x
		// 500 give 423, at fixed y -96 and z 1.
		var offsetX = AvatarDressing.GetComponent<BoxCollider>().size.x / 2 + 27f;

		AvatarDressing.transform.position = new Vector3(x - offsetX, -96f, 1f);
		float scale = 0.95f;
		AvatarDressing.transform.localScale = new Vector3(scale, scale, scale);
	}
}

[Serializable]
public class StoreStruct
{
	public List<StoreEntity> Entities;

	[Serializable]
	public class StoreEntity
	{
		public long Id;
		public ItemSubCategory SubCategory;
		public SpriteRenderer Renderer;
	}
}
