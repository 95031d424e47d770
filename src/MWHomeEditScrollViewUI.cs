/*
 * Drives a three-level home-edit menu: category buttons, lazily built sub-category buttons, and a
 * pooled scroll list of items for the chosen sub-category. Awake builds the category tree and
 * then, per sub-category, an item-id to quantity map, drawing on the catalog and the user's
 * stockroom. Button handlers switch the visible level by fading canvas groups and hand the
 * selected map to SetItemsList, which the scroll view reads back through per-cell callbacks.
 * Increment, decrement and the stockroom/store transfer methods edit those maps in place and
 * redraw the list only when the affected sub-category is on screen.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Ralleno.Common;
using Ralleno.Managers;
using Ralleno.Controllers;
using Ralleno.Common.Enums;
using Ralleno.Entities;
using Ralleno.Entities.User;
using Ralleno.Entities.Catalog;
using System.Collections.Generic;
using System;
using System.Linq;

public class MWHomeEditScrollViewUI : MonoBehaviour
{
    /// <summary>
    /// Raised with an item id and its new storage count after IncrementItem and DecrementItem; on a
    /// decrement the count can be 0 or less, since removal comes after the event.
    /// </summary>
    public ItemQuantityChangedEvent OnItemQuantityChanged = new ItemQuantityChangedEvent();
    public GameObject ButtonSubCategoryPrefab;
    public RectTransform ParentSubCategories;
    public LoopVerticalScrollRect ScrollRectItems;
    public CanvasGroup CGCategories;
    public CanvasGroup CGSubCategories;
    public CanvasGroup CGItems;
    public HomeSceneCategory ActiveCategory;
    public ItemSubCategory ActiveSubCategory;
    /// <summary>
    /// Category to sub-category to button object; a null value means the sub-category's button has
    /// not been instantiated yet, and OnCategoryButtonClick fills it on first use.
    /// </summary>
    public Dictionary<HomeSceneCategory, Dictionary<ItemSubCategory, GameObject>> ItemsViewHierarchy;
    /// <summary>
    /// Sub-category to (item id to quantity). Stockroom entries carry real counts; furniture and
    /// decoration entries always hold 0, because only membership matters there.
    /// </summary>
    public Dictionary<ItemSubCategory, Dictionary<long, int>> ItemsLists;
    /// <summary>
    /// Lookup used when a scroll cell is filled; an id that is listed but missing here leaves its
    /// cell uninitialised.
    /// </summary>
    public Dictionary<long, Item> DataItems;

    /// <summary>
    /// Cache keyed by sprite name, such as "SHELVES" or "SHELVES_ACTIVE", filled lazily by
    /// GetSubCategorySprite.
    /// </summary>
    private Dictionary<string, Sprite> spritesSubCategories;

    /// <summary>
    /// Ids in this set are rejected by IsItemViable, so they never reach a furniture or decoration
    /// list.
    /// </summary>
    private HashSet<long> ignoredItems = new HashSet<long>
    {
        15506L,
        15507L,
        15508L,
        8515L
    };

    /**************************************************************
    * Singleton
    **************************************************************/
    public static MWHomeEditScrollViewUI Instance { get; private set; }
    void Awake()
    {
        // A second instance destroys itself and returns before building any data, so the first
        // instance keeps its maps.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);

            return;
        }

        Instance = this;

        // The hierarchy must exist before DeclareItemsLists, which iterates its keys; both run in
        // Awake, before Start, and need CatalogController and UserController to be available
        // already.
        DeclareCategoriesHierarchy();
        DeclareItemsLists();
    }

    /**************************************************************
    * Initilization
    **************************************************************/
    void Start()
    {
        // The initial menu state is set directly with no fade: only the category level is visible
        // and clickable.
        CGCategories.alpha = 1f;
        CGCategories.blocksRaycasts = true;
        CGCategories.interactable = true;

        CGSubCategories.alpha = 0f;
        CGSubCategories.blocksRaycasts = false;
        CGSubCategories.interactable = false;

        CGItems.alpha = 0f;
        CGItems.blocksRaycasts = false;
        CGItems.interactable = false;

        // Init pool
        InitPool();
    }

    /**************************************************************
     * Declare the hierarchy of categories & subcategories
     **************************************************************/
    private void DeclareCategoriesHierarchy()
    {
        // Fixes both the sub-categories offered per category and the order in which their buttons
        // are created.
        ItemsViewHierarchy = new Dictionary<HomeSceneCategory, Dictionary<ItemSubCategory, GameObject>>()
        {
            { HomeSceneCategory.STOCKROOM, new Dictionary<ItemSubCategory, GameObject>()
                {
                    { ItemSubCategory.DELIVERY, null },
                    { ItemSubCategory.INVENTORY, null },
                    { ItemSubCategory.STORAGE, null },
                }
            },
            { HomeSceneCategory.FURNITURE, new Dictionary<ItemSubCategory, GameObject>()
                {
                    { ItemSubCategory.SHELVES, null },
                    { ItemSubCategory.RACKS, null },
                    { ItemSubCategory.LIGHTING, null },
                    { ItemSubCategory.DISPLAYS, null },
                    { ItemSubCategory.DECORATIONS, null },
                    { ItemSubCategory.DECORATIVES, null },
                    { ItemSubCategory.PLANTS, null },
                }
            },
            { HomeSceneCategory.DECORATIONS, new Dictionary<ItemSubCategory, GameObject>()
                {
                    { ItemSubCategory.WALLPAPER, null },
                    { ItemSubCategory.SCENES, null },
                    { ItemSubCategory.FLOOR, null },
                    { ItemSubCategory.COUNTER, null },
                    { ItemSubCategory.REGISTER, null },
                }
            }
        };
    }

    /**************************************************************
     * Declare items
     **************************************************************/
    public void DeclareItemsLists()
    {
        // Rebuilt from scratch on every call, so any earlier in-place increments are discarded.
        ItemsLists = new Dictionary<ItemSubCategory, Dictionary<long, int>>();

        // Create a list of all available items (i.e. in Catalog plus all user inventories).
        List<int> categories = new List<int>()
        {
            (int)ItemSubCategory.SHELVES, (int)ItemSubCategory.RACKS, (int)ItemSubCategory.COUNTER, (int)ItemSubCategory.REGISTER,
            (int)ItemSubCategory.DECORATIONS, (int)ItemSubCategory.DISPLAYS, (int)ItemSubCategory.PLANTS, (int)ItemSubCategory.DECORATIVES,
            (int)ItemSubCategory.WALLPAPER, (int)ItemSubCategory.FLOOR, (int)ItemSubCategory.LIGHTING
        };
        // The second argument is passed as false; its meaning lies with CatalogController.
        Dictionary<long, Item> dataItemsPack = CatalogController.Instance.GetItemsByCategories(categories, false);

        List<Delivery> dataDeliveries = UserController.Instance.User.Stockroom.Deliveries;
        Dictionary<long, int> dataInventory = UserController.Instance.User.Stockroom.Inventory;
        Dictionary<long, int> dataStorage = UserController.Instance.User.Stockroom.Storage;
        List<long> dataItemIds = new List<long>();
        // Ids from inventory, storage and deliveries can overlap, so Distinct below fetches each
        // item once.
        dataItemIds.AddRange(dataInventory.Keys.ToList());
        dataItemIds.AddRange(dataStorage.Keys.ToList());
        dataItemIds.AddRange(dataDeliveries.Select(delivery => delivery.ItemId));

        // Items the user holds, looked up so they can be drawn even when they fall outside the
        // category pack above.
        Dictionary<long, Item> items = CatalogController.Instance.GetItems(dataItemIds.Distinct().ToList());

        // Combine all items that (can) go on the map.
        DataItems = dataItemsPack
            .Concat(items)//make distinct, as errors occur if there are duplicates in the two dict. combined (plant14, plant15)
            .GroupBy(d => d.Key)
            .ToDictionary(d => d.Key, d => d.Select(x => x.Value).First());

        // Fetch the unique list of deliveries.
        Dictionary<long, int> dataDeliveriesDic = new Dictionary<long, int>();
        
        // Only the first delivery per item id counts: deliveries (7, qty 2) and then (7, qty 5)
        // give {7: 2}.
        foreach (Delivery d in dataDeliveries)
        {
            if (!dataDeliveriesDic.ContainsKey(d.ItemId))
            {
                dataDeliveriesDic.Add(d.ItemId, d.Quantity);
            }
        }
        
        foreach (HomeSceneCategory category in ItemsViewHierarchy.Keys.ToList())
        {
            foreach (ItemSubCategory catSub in ItemsViewHierarchy[category].Keys.ToList())
            {
                // Ignore the Scenes which is placed under Wallpaper.
                if (catSub == ItemSubCategory.SCENES)
                {
                    // SCENES gets its list as a side effect of the WALLPAPER case, so this skip
                    // cannot lose it, whatever order the keys come in.
                    continue;
                }

                switch (category)
                {
                    // [STOCKROOM] Deliveries, Inventory, Storage.
                    case HomeSceneCategory.STOCKROOM:
                        switch (catSub)
                        {
                            case ItemSubCategory.DELIVERY:
                                // The stockroom entries share the user's Inventory and Storage
                                // dictionaries rather than copies, so later edits through
                                // ItemsLists change the user's stockroom maps too.
                                ItemsLists[catSub] = dataDeliveriesDic;
                                break;

                            case ItemSubCategory.INVENTORY:
                                ItemsLists[catSub] = dataInventory;
                                break;

                            case ItemSubCategory.STORAGE:
                                ItemsLists[catSub] = dataStorage;
                                break;
                        }
                        break;

                    // [FURNITURE] Shelves, Racks, Lighting, Decorations, Plants.
                    case HomeSceneCategory.FURNITURE:
                    case HomeSceneCategory.DECORATIONS:

                        // Fetch all items in this category. 
                        Dictionary<long, Item> itemsByCat = dataItemsPack
                            .Where(x => x.Value.Category == (int)catSub)
                            .ToDictionary(x => x.Key, x => x.Value);

                        ItemsLists[catSub] = new Dictionary<long, int>();

                        switch (catSub)
                        {
                            // If it's Wallpaper, it has sub-cats. Ignore certain item ids.
                            case ItemSubCategory.WALLPAPER:
                                // Created here because the outer loop never visits SCENES; each
                                // wallpaper-category item is sorted into one of the two lists by
                                // its asset version.
                                ItemsLists[ItemSubCategory.SCENES] = new Dictionary<long, int>();

                                foreach (KeyValuePair<long, Item> kvpItem in itemsByCat)
                                {
                                    Item item = kvpItem.Value;

                                    if (!IsItemViable(item))
                                        continue;

                                    // Only the first asset whose DisplayType is "SR" decides the
                                    // version; any version other than 1 or 3 drops the item.
                                    Asset asset = item.Assets
                                        .FirstOrDefault(x => x.DisplayType == "SR");

                                    // If assets are not defined, skip this item.
                                    if (asset == null)
                                        continue;

                                    int version = asset.Version;

                                    // Version 1 = wallpaper
                                    // Version 3 = scene
                                    switch (version)
                                    {
                                        case 1:
                                            ItemsLists[ItemSubCategory.WALLPAPER].Add(item.Id, 0);
                                            break;
                                        case 3:
                                            ItemsLists[ItemSubCategory.SCENES].Add(item.Id, 0);
                                            break;
                                    }
                                }
                                break;

                            // If it's scenes, just skip them.
                            case ItemSubCategory.SCENES:
                                break;

                            // Default case where we just concatenate everything.
                            default:
                                // During the tutorial the shelves list is replaced by one catalog
                                // item, id 34, so that item is the only shelf offered.
                                if (UserController.Instance.Tutorial && catSub == ItemSubCategory.SHELVES)
                                {
                                    itemsByCat = new Dictionary<long, Item>();

                                    Item item = CatalogController.Instance.GetItemWithAssets(34L);
                                    itemsByCat.Add(item.Id, item);
                                }

                                foreach (KeyValuePair<long, Item> kVPItem in itemsByCat)
                                {
                                    Item item = kVPItem.Value;

                                    if (!IsItemViable(item))
                                        continue;

                                    // Add would throw on a repeated key, but itemsByCat comes from
                                    // a dictionary, so each id arrives once.
                                    ItemsLists[catSub].Add(item.Id, 0);
                                }
                                break;
                        }
                        break;
                }
            }
        }
    }

    // We need to increment the appropriate list item as a temporary measure, the real increment happens after saving to DB
    public void IncrementItem(Item item)
    {
        // Example: storage {5: 2}, then IncrementItem(item 5) makes it {5: 3}; an id absent from
        // storage starts at 1.
        if (ItemsLists[ItemSubCategory.STORAGE].ContainsKey(item.Id))
        {
            ItemsLists[ItemSubCategory.STORAGE][item.Id]++;
        } else
        {
            ItemsLists[ItemSubCategory.STORAGE].Add(item.Id, 1);
        }

        if (OnItemQuantityChanged != null)
        {
            OnItemQuantityChanged.Invoke(item.Id, ItemsLists[ItemSubCategory.STORAGE][item.Id]);
        }

        // The list is redrawn only when storage is the one on screen; other sub-categories see the
        // change the next time they are opened.
        if (ActiveSubCategory == ItemSubCategory.STORAGE)
        {
            SetItemsList(ItemsLists[ItemSubCategory.STORAGE]);
        }
    }

    // We need to decrement the appropriate list item as a temporary measure, the real decrement happens after saving to DB
    public void DecrementItem(Item item)
    {
        if (ItemsLists[ItemSubCategory.STORAGE].ContainsKey(item.Id))
        {
            // An id absent from storage is ignored, apart from the possible redraw below.
            ItemsLists[ItemSubCategory.STORAGE][item.Id]--;

            if (OnItemQuantityChanged != null)
            {
                OnItemQuantityChanged.Invoke(item.Id, ItemsLists[ItemSubCategory.STORAGE][item.Id]);
            }

            // Example: {5: 1} becomes {5: 0}; the event reports 0 and the key is then removed, so
            // storage never keeps a zero or negative count.
            if (ItemsLists[ItemSubCategory.STORAGE][item.Id] <= 0)
            {
                ItemsLists[ItemSubCategory.STORAGE].Remove(item.Id);
            }
        }

        if (ActiveSubCategory == ItemSubCategory.STORAGE)
        {
            SetItemsList(ItemsLists[ItemSubCategory.STORAGE]);
        }
    }

    public int FromStockroomIntoStore(Item item, string shelfIdentifier, string itemIdentifier)
    {
        // Returns the whole inventory count for the item and empties that entry: inventory {12:
        // 30} returns 30 and drops 12; an item not in inventory returns 0.
        int amount = 0;
        // The store is told about the new good first, whether or not inventory held any.
        MWStore.Instance.AddGoodIdentifier(item.Id, shelfIdentifier, itemIdentifier);
        MWStore.Instance.DataItems[item.Id] = item; // a moved shelf re-creates its goods from DataItems

        if (ItemsLists[ItemSubCategory.INVENTORY].ContainsKey(item.Id))
        {
             amount = ItemsLists[ItemSubCategory.INVENTORY][item.Id];
            ItemsLists[ItemSubCategory.INVENTORY].Remove(item.Id);
        }

        if (ActiveSubCategory == ItemSubCategory.INVENTORY)
        {
            SetItemsList(ItemsLists[ItemSubCategory.INVENTORY]);
        }
        return amount;
    }

    public void FromStoreIntoStockroom(MWStoreItem storeItem)
    {
        // Slot identifiers are one-based strings: a good at IndexInShelf 0 is removed under "1".
        MWStore.Instance.RemoveGoodIdentifier(storeItem.ShelfParent.StoreIdentifier,
            (storeItem.IndexInShelf+1).ToString());
        // Keeps the item drawable in the list if it returns to inventory below.
        DataItems[storeItem.Item.Id] = storeItem.Item;

        // The stock on the shelves comes back once, when the last slot holding the item is emptied
        if (StoreController.Instance.Store.Goods.Values.Any(goods => goods != null && goods.ContainsValue(storeItem.Item.Id)))
            return;

        if (!ItemsLists[ItemSubCategory.INVENTORY].ContainsKey(storeItem.Item.Id))
        {
            // Adds the returned quantity on top of any inventory the item already has, e.g. 10
            // held plus 4 returned gives 14.
            ItemsLists[ItemSubCategory.INVENTORY].Add(storeItem.Item.Id, storeItem.Quantity);
        }
        else
        {
            ItemsLists[ItemSubCategory.INVENTORY][storeItem.Item.Id] += storeItem.Quantity;
        }
        // Merchandise is keyed by the item id as a string.
        StoreController.Instance.Store.Merchandise.Remove(storeItem.Item.Id.ToString());

        if (ActiveSubCategory == ItemSubCategory.INVENTORY)
        {
            SetItemsList(ItemsLists[ItemSubCategory.INVENTORY]);
        }
    }

    /**************************************************************
     * Check whether an item is valid
     **************************************************************/
    private bool IsItemViable(Item item)
    {
        // An item is listed only when it is outside the ignored set and its Status is not 0.
        if (ignoredItems.Contains(item.Id))
            return false;

        if (item.Status == 0) 
        {
            return false;
        }

        return true;
    }

    /**************************************************************
    * Events
    **************************************************************/
    public void OnCategoryButtonClick(int categoryInt)
    {
        SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickSound);

        // The int comes from the button's configured click parameter and is cast to the enum
        // without range checks.
        HomeSceneCategory category = (HomeSceneCategory)categoryInt;

        ActiveCategory = category;

        // Fading out the category level disables its input at once, before the fade ends.
        SetCanvasGroupState(CGCategories, false);
        SetCanvasGroupState(CGSubCategories, true);

        // Shows the chosen category's sub-category buttons and hides every other category's
        // already-created buttons; any not yet created stay null.
        foreach (HomeSceneCategory categoryIterated in ItemsViewHierarchy.Keys.ToList())
        {
            if (categoryIterated == category)
            {
                foreach (ItemSubCategory categorySub in ItemsViewHierarchy[categoryIterated].Keys.ToList())
                {
                    if (ItemsViewHierarchy[categoryIterated][categorySub] == null)
                    {
                        // Add object to the view
                        GameObject buttonSubCategory = Instantiate(ButtonSubCategoryPrefab);
                        RectTransform buttonSubCategoryTransform = buttonSubCategory.GetComponent<RectTransform>();
                        buttonSubCategoryTransform.SetParent(ParentSubCategories);
                        buttonSubCategoryTransform.localScale = Vector3.one;
                        Image buttonSubCategoryImage = buttonSubCategory.GetComponent<Image>();
                        buttonSubCategoryImage.sprite = GetSubCategorySprite(categorySub, false);

                        // Define its action
                        Button buttonSubCategoryButton = buttonSubCategory.GetComponent<Button>();
                        // Copied into a local so each listener captures its own sub-category
                        // value, not the loop variable.
                        int onClickParameter = (int)categorySub;
                        buttonSubCategoryButton.onClick.AddListener(() => { OnSubCategoryButtonClick(onClickParameter); });

                        // Mark the UI asset as created
                        ItemsViewHierarchy[categoryIterated][categorySub] = buttonSubCategory;
                        buttonSubCategory.SetActive(true);
                    }
                    else
                    {
                        ItemsViewHierarchy[categoryIterated][categorySub].SetActive(true);
                    }
                }
            }
            else
            {
                foreach (KeyValuePair<ItemSubCategory, GameObject> kvpCategorySub in ItemsViewHierarchy[categoryIterated])
                {
                    if (kvpCategorySub.Value != null)
                        kvpCategorySub.Value.SetActive(false);
                }
            }
        }
    }

    public void BackToCategories()
    {
        SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickSound);

        // Called with the sub-category being left, before the active state is cleared below.
        MWStore.Instance.DeleteCustomization(ActiveSubCategory, true);
        // Must run while ActiveCategory and ActiveSubCategory still point at the open button,
        // since it uses them to reset that button's sprite.
        SetActiveSubCategoryAsInactive();
        ActiveCategory = HomeSceneCategory.None;
        ActiveSubCategory = ItemSubCategory.NONE;

        SetCanvasGroupState(CGItems, false);
        SetCanvasGroupState(CGSubCategories, false);
        SetCanvasGroupState(CGCategories, true);
    }

    /// <summary>
    /// Expects ActiveCategory to be set and this sub-category's button to exist; both come from
    /// OnCategoryButtonClick, otherwise the lookup below fails.
    /// </summary>
    public void OnSubCategoryButtonClick(int category)
    {
        SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickSound);

        // The previous sub-category is cleaned up and its button switched back to the inactive
        // sprite before the new one is marked active.
        MWStore.Instance.DeleteCustomization(ActiveSubCategory, true);
        SetActiveSubCategoryAsInactive();

        ActiveSubCategory = (ItemSubCategory)category;

        ItemsViewHierarchy[ActiveCategory][ActiveSubCategory].GetComponent<Image>().sprite = GetSubCategorySprite(ActiveSubCategory, true);

        // Items
        SetCanvasGroupState(CGItems, true);
        // With the lists built in DeclareItemsLists every sub-category in the hierarchy has an
        // entry, so the guard mainly covers NONE.
        if (ItemsLists.ContainsKey(ActiveSubCategory))
        {
            SetItemsList(ItemsLists[ActiveSubCategory]);
        }
    }

    /// <summary>
    /// Redraws the current list from ItemsLists, for example after another component has changed
    /// one of the maps.
    /// </summary>
    public void RefreshActiveCategory(){

        if (ItemsLists.ContainsKey(ActiveSubCategory))
        {
            SetItemsList(ItemsLists[ActiveSubCategory]);
        }
    }

    private void SetActiveSubCategoryAsInactive()
    {
        // With NONE there is no highlighted button to reset.
        if (ActiveSubCategory != ItemSubCategory.NONE)
        {
            ItemsViewHierarchy[ActiveCategory][ActiveSubCategory].GetComponent<Image>().sprite = GetSubCategorySprite(ActiveSubCategory, false);
        }
    }
    private Sprite GetSubCategorySprite(ItemSubCategory category, bool isActive)
    {
        if (spritesSubCategories == null)
        {
            spritesSubCategories = new Dictionary<string, Sprite>();
        }

        // The enum name plus an optional suffix: SHELVES active gives "SHELVES_ACTIVE", loaded
        // from "Sprites/HomeCategoryImages/SHELVES_ACTIVE".
        string spriteName = string.Format("{0}{1}", category.ToString(), isActive ? "_ACTIVE" : string.Empty);

        // If cached, return that.
        if (spritesSubCategories.ContainsKey(spriteName))
        {
            return spritesSubCategories[spriteName];
        }

        // Load it and cache it.
        Sprite sprite = Resources.Load<Sprite>(string.Format("Sprites/HomeCategoryImages/{0}", spriteName));
        // Resources.Load returns null when no asset matches; that null is cached too, so a missing
        // sprite is looked up only once.
        spritesSubCategories.Add(spriteName, sprite);

        return sprite;
    }

    private void SetCanvasGroupState(CanvasGroup cg, bool state)
    {
        // Each call starts its own coroutine, so the method returns before the fade is done.
        StartCoroutine(SetCanvasGroupStateCoroutine(cg, state));
    }

    private IEnumerator SetCanvasGroupStateCoroutine(CanvasGroup cg, bool state)
    {
        // Immediately disable on-screen buttons
        cg.interactable = false;
        cg.blocksRaycasts = false;

        // Prepare a lerp so we can hide it onscreen
        float lerp = 0.0f;
        float speed = 4.0f;

        // When the group already has its target alpha, no frames are waited and only the input
        // flags are set.
        if (cg.alpha != (state ? 1.0f : 0.0f))
        {
            while (lerp < 1.0f)
            {
                // At speed 4 a fade lasts about a quarter second: at 60 fps lerp gains about 0.067
                // per frame, reaching 1 after roughly 15 frames.
                lerp += Time.deltaTime * speed;
                // Clamping keeps alpha in 0..1 when the last step overshoots lerp past 1.
                cg.alpha = Mathf.Clamp(state ? lerp : 1.0f - lerp, 0.0f, 1.0f);
                yield return null;
            }
        }

        // Input comes back only after the fade-in ends; a fade-out leaves it off.
        cg.interactable = state ? true : false;
        cg.blocksRaycasts = state ? true : false;
    }

    void OnDestroy()
    {
        // Lambdas created in OnCategoryButtonClick reference this object, so they are detached
        // from each created button.
        foreach (var group in ItemsViewHierarchy)
        {
            foreach (var pair in group.Value)
            {
                if (pair.Value != null)
                    pair.Value.GetComponent<Button>().onClick.RemoveAllListeners();
            }
        }
    }

    #region "Pool code"
    void InitPool()
    {
        // define pool action
        ScrollRectItems.OnCellCreatedAction = OnItemCellCreated;
    }

    void OnItemCellCreated(GameObject cell)
    {
        var script = cell.GetComponent<MWHomeEditScrollItemUI>();
        // Each cell then reports its new index here, and OnItemIndexChangedAction fills it from
        // the current list.
        script.OnIndexChangedAction = OnItemIndexChangedAction;
    }

    private List<long> _itemsAll;
    private List<int> _quantitiesAll;
    private void SetItemsList(Dictionary<long, int> displayItems, int startIndex = 0)
    {
        // Both lists are built by reversing the same dictionary, so they stay index-aligned, and
        // items show in reverse of the dictionary's enumeration order.
        _itemsAll = displayItems.Keys.Reverse().ToList();
        _quantitiesAll = displayItems.Values.Reverse().ToList();
        // Existing cells are cleared and the count is reset before refilling, so cells never index
        // past the new list.
        ScrollRectItems.ClearCells();
        ScrollRectItems.OnCellCreatedAction = OnItemCellCreated;
        ScrollRectItems.totalCount = _itemsAll.Count;
        ScrollRectItems.RefillCells(startIndex);
    }

    void OnItemIndexChangedAction(GameObject cell)
    {
        // Guards cells that report an index while no list, or an empty one, is loaded.
        if ((_itemsAll == null || _itemsAll.Count == 0))
            return;

        var script = cell.GetComponent<MWHomeEditScrollItemUI>();

        long key = _itemsAll[script.ItemIndex];

        Item item;

        if (!DataItems.TryGetValue(key, out item))
            return;

        switch(ActiveCategory)//note that on furniture/decorations, the quantities are 0 and cant be showed/used
        {
            case HomeSceneCategory.STOCKROOM:
                // Keys are unique, so IndexOf finds the same position as the cell's ItemIndex in
                // the aligned quantity list.
                script.Initialize(item, ActiveCategory, _quantitiesAll[_itemsAll.IndexOf(key)]);
                break;
            case HomeSceneCategory.FURNITURE:
            case HomeSceneCategory.DECORATIONS:
                // Catalog lists store 0 for every item, so 0 is passed explicitly here.
                script.Initialize(item, ActiveCategory, 0);
                break;
        }
    }
    #endregion

    public void ReceiveDeliveries()
    {
        // The user id and access token go into the URL built below, not into the form body.
        Dictionary<string, string> content = new Dictionary<string, string>();
        content.Add("userId", Auth.UserId.ToString());
        content.Add("apiToken", Auth.AccessToken);

        string url = UrlManager.BuildApiUrl(UrlManager.UserDeliveries, content);

        WWWForm form = new WWWForm();
        // The form holds one field whose name and value are both empty strings.
        form.AddField(string.Empty, string.Empty);

        // Both callbacks are empty, so this class does not update its own lists after the request.
        UserController.Instance.ReceiveDeliveries(url, form, ReceiveDeliveriesSuccess, ReceiveDeliveriesError);
    }

    private static void ReceiveDeliveriesSuccess(Stats stats)
    {
    }

    private static void ReceiveDeliveriesError(Error error)
    {
    }
}
