/*
 * Carries out the store-editing actions: returning furniture to the stockroom, selling it, buying
 * and placing it, moving it, and placing, moving or removing goods on shelves. Each public action
 * builds an API URL from the user id, floor id and access token, fills a form, turns on the
 * loading animation and hands the request to `StoreController` or `UserController` with a success
 * and an error callback. Success callbacks update `MWStore` identifiers, stockroom counts in
 * `MWHomeEditScrollViewUI` and the shelves shown in the scene. Both kinds of callback turn the
 * loading animation off and destroy any drag preview left over. The class also shows or hides the
 * edit buttons when shelves or store items are clicked, and deselects the store item whenever edit
 * mode changes.
 */
using System.Collections.Generic;
using System.Linq;
using Ralleno.Controllers;
using Ralleno.Entities.Catalog;
using UnityEngine;
using UnityEngine.Events;
using Ralleno.Entities;
using Ralleno.Common;
using Ralleno.Entities.User;
using Ralleno.Managers;
using Ralleno.Common.Enums;
using Ralleno.Scenes.Home;

public class MWStockroomActions : MonoBehaviour
{
    public static MWStockroomActions Instance { get; private set; }

    /// <summary>
    /// These hold the item and grid position from `BuyFurniture` until the user confirms, because
    /// the confirmation callback takes no arguments.
    /// </summary>
    private int _savedFurniturePositionX;
    private int _savedFurniturePositionY;
    private Item _savedFurnitureItem;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }

    private void Start()
    {
        OnShelfSelectStateChange(false);
        OnStoreItemSelectStateChange(false);
    }

    /// <summary>
    /// Subscribing here reads `MWHomeEditUI.Instance`, so that instance must already exist when
    /// this component is enabled.
    /// </summary>
    private void OnEnable()
    {
        MWShelf.OnShelfClick.AddListener(OnShelfSelectStateChange);
        MWStoreItem.OnStoreItemClick.AddListener(OnStoreItemSelectStateChange);
        MWHomeEditUI.Instance.OnEditModeChangedEvent.AddListener(OnEditModeStateChanged);
    }

    private void OnDisable()
    {
        MWShelf.OnShelfClick.RemoveListener(OnShelfSelectStateChange);
        MWStoreItem.OnStoreItemClick.RemoveListener(OnStoreItemSelectStateChange);
        MWHomeEditUI.Instance.OnEditModeChangedEvent.RemoveListener(OnEditModeStateChanged);
    }

    /// <summary>
    /// A selected shelf that still holds goods always hides the sell and return buttons, whatever
    /// `state` says.
    /// </summary>
    private void OnShelfSelectStateChange(bool state)
    {
        if (MWShelf.SelectedShelf != null && MWShelf.SelectedShelf.ContainsGoods())
        {
            state = false;
        }
        MWHomeEditUI.Instance.ButtonSellItem.gameObject.SetActive(state);
        MWHomeEditUI.Instance.ButtonReturnItem.gameObject.SetActive(state);
    }

    private void OnEditModeStateChanged(bool state)
    {
        MWGrid.DeselectStoreItem();
    }

    private void OnStoreItemSelectStateChange(bool state)
    {
        MWHomeEditUI.Instance.ButtonReturnStoreItem.gameObject.SetActive(state);
    }

    /// <summary>
    /// Refuses shelves that still hold goods. `IsShelfSelected` is cleared before the identifier
    /// check, so a shelf with an empty identifier ends up deselected and no request is sent. The
    /// identifier must parse as an int, or `int.Parse` throws.
    /// </summary>
    public void RemoveFurniture() // Delete from store (save to stockroom)
    {
        SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickMenuSound);
        if (MWShelf.SelectedShelf.ContainsGoods())
        {
            return;
        }

        MWShelf.IsShelfSelected = false;
        string identifier = MWShelf.SelectedShelf.StoreIdentifier;

        if (string.IsNullOrEmpty(identifier))
        {
            return;
        }

        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("userId", Auth.UserId.ToString());
        param.Add("floorId", MWStore.Instance.Floor.ToString());
        param.Add("apiToken", Auth.AccessToken);
        string url = UrlManager.BuildApiUrl(UrlManager.StoreFurniture, param);

        WWWForm form = new WWWForm();
        form.AddField("itemId", MWShelf.SelectedShelf.Item.Id.ToString());
        form.AddField("identifier", identifier);

        TransitionManager.Instance.LoadingAnimation = true;
        StoreController.Instance.RemoveFurniture(url, form, MWShelf.SelectedShelf.Item, int.Parse(identifier), OnRemoveFurnitureSuccess, OnRemoveFurnitureError);
    }

    /// <summary>
    /// The returned shelf goes back into the stockroom list, so its count there goes up by one
    /// before the shelf object and its identifier are removed.
    /// </summary>
    private void OnRemoveFurnitureSuccess(Item item, int identifier)
    {
        TransitionManager.Instance.LoadingAnimation = false;
        MWHomeEditScrollViewUI.Instance.IncrementItem(item);
        MWShelf.SelectedShelf.ReturnShelf();
        MWStore.Instance.RemoveShelfIdentifier(identifier.ToString());
    }

    private void OnRemoveFurnitureError(Ralleno.Entities.Error error)
    {
        TransitionManager.Instance.LoadingAnimation = false;
    }



        /// <summary>
        /// Sends the same URL and form fields as `RemoveFurniture` and differs only in the
        /// controller call and callback. Selling gives no stockroom increment, and it updates the
        /// coins instead.
        /// </summary>
        public void SellFurniture() // Delete from store
    {
        SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickMenuSound);
        if (MWShelf.SelectedShelf.ContainsGoods())
        {
            return;
        }

        MWShelf.IsShelfSelected = false;

        string identifier = MWShelf.SelectedShelf.StoreIdentifier;

        if (string.IsNullOrEmpty(identifier))
        {
            return;
        }

        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("userId", Auth.UserId.ToString());
        param.Add("floorId", MWStore.Instance.Floor.ToString());
        param.Add("apiToken", Auth.AccessToken);
        string url = UrlManager.BuildApiUrl(UrlManager.StoreFurniture, param);
        WWWForm form = new WWWForm();
        form.AddField("itemId", MWShelf.SelectedShelf.Item.Id.ToString());
        form.AddField("identifier", identifier);
        TransitionManager.Instance.LoadingAnimation = true;
        StoreController.Instance.SellFurniture(url, form, MWShelf.SelectedShelf.Item, int.Parse(identifier),  OnSellFurnitureSuccess, OnSellFurnitureError);
    }

    private void OnSellFurnitureSuccess(Item item, int identifier, Stats change)
    {
        TransitionManager.Instance.LoadingAnimation = false;
        if (change != null)
        {
            // The server's coin total replaces the local value instead of being added to it.
            UserController.Instance.Coins = change.coins;
        }
        MWShelf.SelectedShelf.SellShelf();
        MWStore.Instance.RemoveShelfIdentifier(identifier.ToString());
    }

    private void OnSellFurnitureError(Ralleno.Entities.Error error)
    {
        TransitionManager.Instance.LoadingAnimation = false;
    }


    /// <param name="item">Differs from targetShelf.Item</param>
    public void MoveGood(Item item, MWShelf targetShelf, int shelfSlot)
    {
        // Goods are addressed by shelf identifier plus a one-based index, so `IndexInShelf` 0 is
        // sent as index 1. The target index is the free spot that `GetFreeSpotIndex` picks for the
        // chosen slot.
        string identifier = MWStoreItem.SelectedStoreItem.ShelfParent.StoreIdentifier;
        int index = MWStoreItem.SelectedStoreItem.IndexInShelf + 1;
        string newIdentifier = targetShelf.StoreIdentifier;
        int newIndex = targetShelf.GetFreeSpotIndex(shelfSlot);

        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("userId", Auth.UserId.ToString());
        param.Add("floorId", MWStore.Instance.Floor.ToString());
        param.Add("apiToken", Auth.AccessToken);
        string url = UrlManager.BuildApiUrl(UrlManager.StoreFurniture, param);

        WWWForm form = new WWWForm();
        form.AddField("itemId", item.Id.ToString());
        form.AddField("identifier", identifier);
        form.AddField("index", index);
        form.AddField("newIdentifier", newIdentifier);
        form.AddField("newIndex", newIndex);
        TransitionManager.Instance.LoadingAnimation = true;
        StoreController.Instance.MoveGood(url, form, MWStoreItem.SelectedStoreItem, targetShelf, shelfSlot, OnMoveGoodSuccess, OnMoveGoodError);
    }

    /// <summary>
    /// The source shelf and index are read before the good is placed and deselected, so the old
    /// identifier entry matches the slot the good occupied. The target free spot is asked for again
    /// before `SetItem` fills it, and the new copy takes over the old good's quantity.
    /// </summary>
    private void OnMoveGoodSuccess(MWStoreItem item, MWShelf targetShelf, int shelfSlot)
    {
        TransitionManager.Instance.LoadingAnimation = false;
        string identifier = item.ShelfParent.StoreIdentifier;
        int index = item.IndexInShelf + 1;
        string newIdentifier = targetShelf.StoreIdentifier;
        int newIndex = targetShelf.GetFreeSpotIndex(shelfSlot);
        MWStore.Instance.RemoveGoodIdentifier(identifier, index.ToString());
        item.DragReferencePlaced();
        MWGrid.DeselectStoreItem();
        MWStore.Instance.AddGoodIdentifier(item.Item.Id, newIdentifier, newIndex.ToString());
        MWStoreItem storeItem = targetShelf.SetItem(item.Item, newIndex);
        storeItem.Quantity = item.Quantity;
        if (MWStockroomDraggableObject.DraggableObject != null)
        {
            Destroy(MWStockroomDraggableObject.DraggableObject.gameObject);
        }
    }

    private void OnMoveGoodError(Ralleno.Entities.Error error)
    {
        TransitionManager.Instance.LoadingAnimation = false;
        if (MWStockroomDraggableObject.DraggableObject != null)
        {
            Destroy(MWStockroomDraggableObject.DraggableObject.gameObject);
        }
    }

    public void AddGoodOnFurniture(Item item, MWShelf shelf, int shelfSlot)
    {
        // Here the shelf identifier goes in the URL query, and the form carries only the item and
        // the free spot index.
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("userId", Auth.UserId.ToString());
        param.Add("floorId", MWStore.Instance.Floor.ToString());
        param.Add("shelfIdentifier", shelf.StoreIdentifier);
        param.Add("apiToken", Auth.AccessToken);
        string url = UrlManager.BuildApiUrl(UrlManager.StoreGoodOnFurniture, param);

        WWWForm form = new WWWForm();
        form.AddField("itemId", item.Id.ToString());
        form.AddField("shelfIndex", shelf.GetFreeSpotIndex(shelfSlot));
        TransitionManager.Instance.LoadingAnimation = true;
        StoreController.Instance.AddGoodOnFurniture(url, form, item, shelf, shelfSlot, OnAddGoodOnFurnitureSuccess, OnAddGoodOnFurnitureError);
    }

    private static void OnAddGoodOnFurnitureSuccess(Item item, MWShelf shelf, int shelfSlot)
    {
        TransitionManager.Instance.LoadingAnimation = false;
        // The same free spot index is used for the identifier record, the shelf slot and the
        // stockroom transfer, and it must be read before `SetItem` occupies that spot.
        int newIndex = shelf.GetFreeSpotIndex(shelfSlot);
        MWStore.Instance.AddGoodIdentifier(item.Id, shelf.StoreIdentifier, newIndex.ToString());
        MWStoreItem storeItem = shelf.SetItem(item, newIndex);
        storeItem.Quantity = MWHomeEditScrollViewUI.Instance.FromStockroomIntoStore(item, shelf.StoreIdentifier, newIndex.ToString());
        // Every slot holding the item shares its stock on the shelves, as the store loads it
        MWStoreItem[] sameGoods = FindObjectsOfType<MWStoreItem>().Where(good => good.ID == item.Id).ToArray();
        // `FirstOrDefault` on ints gives 0 when no other copy exists. For example, if the transfer
        // returns 3 and another slot already shows 5, the new good gets 8, and the loop then sets
        // every copy to 8.
        storeItem.Quantity += sameGoods.Where(good => good != storeItem).Select(good => good.Quantity).FirstOrDefault();
        foreach (MWStoreItem sameGood in sameGoods)
            sameGood.Quantity = storeItem.Quantity;
        if (UserController.Instance.Tutorial)
        {
            // The tutorial advances only when it is at the step for placing from inventory.
            if (TutorialManager.Step == 24) // place from inventory
            {
                Tutorial.Instance.HideAllSteps();
                TutorialManager.Step = 25;
                Tutorial.Instance.Step26.SetActive(true);
            }
        }
        if (MWStockroomDraggableObject.DraggableObject != null)
        {
            Destroy(MWStockroomDraggableObject.DraggableObject.gameObject);
        }
    }

    private static void OnAddGoodOnFurnitureError(Ralleno.Entities.Error error)
    {
        TransitionManager.Instance.LoadingAnimation = false;
        if (MWStockroomDraggableObject.DraggableObject != null)
        {
            Destroy(MWStockroomDraggableObject.DraggableObject.gameObject);
        }
    }

    public void DeleteGoodFromFurniture()
    {
        SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickMenuSound);
        // The selected good is kept in a local before the selection flag is cleared, and that
        // local is what the callback receives.
        MWStoreItem storeItem = MWStoreItem.SelectedStoreItem;
        MWStoreItem.IsStoreItemSelected = false;
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("userId", Auth.UserId.ToString());
        param.Add("floorId", MWStore.Instance.Floor.ToString());
        param.Add("shelfIdentifier", storeItem.ShelfParent.StoreIdentifier);
        param.Add("apiToken", Auth.AccessToken);
        string url = UrlManager.BuildApiUrl(UrlManager.StoreGoodOnFurniture, param);

        WWWForm form = new WWWForm();
        form.AddField("itemId", storeItem.ID.ToString());
        // The server gets the good's one-based position, `IndexInShelf` + 1.
        form.AddField("shelfIndex", storeItem.IndexInShelf + 1);
        TransitionManager.Instance.LoadingAnimation = true;
        StoreController.Instance.DeleteGoodFromFurniture(url, form, storeItem, OnDeleteGoodFromFurnitureSuccess, OnDeleteGoodFromFurnitureError);
    }

    private static void OnDeleteGoodFromFurnitureSuccess(MWStoreItem storeItem)
    {
        TransitionManager.Instance.LoadingAnimation = false;
        MWStore.Instance.RemoveGoodIdentifier(storeItem.ShelfParent.StoreIdentifier, (storeItem.IndexInShelf + 1).ToString());
        MWHomeEditScrollViewUI.Instance.FromStoreIntoStockroom(storeItem);
        Destroy(storeItem.gameObject);
    }

    private static void OnDeleteGoodFromFurnitureError(Ralleno.Entities.Error error)
    {
        TransitionManager.Instance.LoadingAnimation = false;
    }

    /// <summary>
    /// Works only locally and sends no request. It moves every good of the `PlayerGoods` type back
    /// to the stockroom and destroys it, skips goods of other types, and stops the whole loop at
    /// the first null entry.
    /// </summary>
    public void RemoveAllGoods()
    {
        MWStoreItem[] storeItems = FindObjectsOfType(typeof(MWStoreItem)) as MWStoreItem[];
        foreach(MWStoreItem item in storeItems)
        {
            if (item == null)
            {
                return;
            }
            Item catalogItem = CatalogController.Instance.GetItem(item.ID);
            if(catalogItem.Type != (int)ItemType.PlayerGoods)
            {
                continue;
            }
            MWStore.Instance.RemoveGoodIdentifier(item.ShelfParent.StoreIdentifier, (item.IndexInShelf + 1).ToString());
            MWHomeEditScrollViewUI.Instance.FromStoreIntoStockroom(item);
            Destroy(item.gameObject);
        }
    }

    /// <summary>
    /// Each call overwrites the saved item and position, so only the most recent purchase is
    /// confirmed.
    /// </summary>
    public void BuyFurniture(Item item, int x = 0 , int y = 0)
    {
        if (UserController.Instance.Tutorial)
        {
            if (TutorialManager.Step == 28) // Buy the desk from store
            {
                Tutorial.Instance.HideAllSteps();
                TutorialManager.Step = 29;
                Tutorial.Instance.Step30.SetActive(true);
            }
        }
        _savedFurniturePositionX = x;
        _savedFurniturePositionY = y;
        _savedFurnitureItem = item;
        ModalWindowManager.Instance.Open("Buy Item?", "Are you sure you want to buy '" + item.Name + "' item?", "Buy", OnFurniturePurchaseConfirm, null);
    }

    public void OnFurniturePurchaseConfirm()
    {
        // When the item is credits-only or the user's level is below the required level, only the
        // credit balance is checked; otherwise only the coin balance is checked. A cost of 0 skips
        // the check for that currency.
        bool creditsBased = _savedFurnitureItem.CostInCredits != 0 && _savedFurnitureItem.CostInCoins == 0;
        bool unlocked = UserController.Instance.Level < _savedFurnitureItem.RequiredLevel;
        bool failPurchase = unlocked || creditsBased;

        if (failPurchase)
        {
            if (_savedFurnitureItem.CostInCredits != 0 && UserController.Instance.Credits < _savedFurnitureItem.CostInCredits)
            {
                ModalWindowManager.Instance.OpenNotEnough(GameResourceType.credit);
                return;
            }
        }
        else
        {
            if (_savedFurnitureItem.CostInCoins != 0 && UserController.Instance.Coins < _savedFurnitureItem.CostInCoins)
            {
                ModalWindowManager.Instance.OpenNotEnough(GameResourceType.coins);
                return;
            }
        }

        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("userId", Auth.UserId.ToString());
        param.Add("storeId", Auth.UserId.ToString());
        param.Add("itemId", _savedFurnitureItem.Id.ToString());
        param.Add("apiToken", Auth.AccessToken);
        string url = UrlManager.BuildApiUrl(UrlManager.StoreBuyItem, param);
        WWWForm form = new WWWForm();
        form.AddField(string.Empty, string.Empty);
        TransitionManager.Instance.LoadingAnimation = true;
        UserController.Instance.BuyItem(url, form, _savedFurnitureItem, OnBuyItemSuccess, OnBuyItemError);
    }

    /// <summary>
    /// The loading animation is left on here, because `AddFurniture` turns it on again and its
    /// callbacks turn it off. The saved row is sent one lower, for example y = 5 is sent as gridY
    /// 4, and `OnAddFurnitureSuccess` adds 1 back when it builds the shelf.
    /// </summary>
    private void OnBuyItemSuccess(Item item, Stats change)
    {
        if (change != null)
        {
            UserController.Instance.Credits = change.credit;
            UserController.Instance.Coins = change.coins;
        }
        AddFurniture(item, _savedFurniturePositionX, _savedFurniturePositionY - 1);
    }

    private void OnBuyItemError(Ralleno.Entities.Error error)
    {
        TransitionManager.Instance.LoadingAnimation = false;
        if (MWStockroomDraggableObject.DraggableObject != null)
        {
            Destroy(MWStockroomDraggableObject.DraggableObject.gameObject);
        }
    }

    public void AddFurniture(Item item, int gridX = 0, int gridY = 0)
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("userId", Auth.UserId.ToString());
        param.Add("floorId", MWStore.Instance.Floor.ToString());
        param.Add("apiToken", Auth.AccessToken);
        string url = UrlManager.BuildApiUrl(UrlManager.StoreFurniture, param);

        WWWForm form = new WWWForm();
        form.AddField("itemId", item.Id.ToString());
        form.AddField("gridX", gridX);
        form.AddField("gridY", gridY);

        Position position = new Position();
        position.GridX = gridX;
        position.GridY = gridY;
        TransitionManager.Instance.LoadingAnimation = true;
        StoreController.Instance.AddFurniture(url, form, item, position, OnAddFurnitureSuccess, OnAddFurnitureError);
    }

    private void OnAddFurnitureSuccess(Item item, Position position, int identifier)
    {
        TransitionManager.Instance.LoadingAnimation = false;
        MWGrid.DeselectStoreItem();
        // Wallpaper, floor, counter and register items are not shelves. They only mark the last
        // clicked scroll entry as owned, and they are not recorded in the store's identifier and
        // position maps.
        if (item.Category == (int)ItemSubCategory.WALLPAPER || item.Category == (int)ItemSubCategory.FLOOR || item.Category == (int)ItemSubCategory.COUNTER || item.Category == (int)ItemSubCategory.REGISTER) // Display
        {
            MWHomeEditScrollItemUI.LastClicked.MakeOwned();
        }
        else
        {
            // Entries already present under this identifier are kept and not overwritten.
            if (!StoreController.Instance.Store.Identifiers.ContainsKey(identifier.ToString()))
            {
                StoreController.Instance.Store.Identifiers.Add(identifier.ToString(), item.Id);
            }
            if (!StoreController.Instance.Store.Positions.ContainsKey(identifier.ToString()))
            {
                StoreController.Instance.Store.Positions.Add(identifier.ToString(), position);
            }

            MWStore.Instance.InitializeShelf(position.GridX, position.GridY + 1, item, identifier.ToString());
            MWHomeEditScrollViewUI.Instance.DecrementItem(item);
        }

        // Any success while the tutorial runs jumps to step 30, whatever the current step is.
        if (UserController.Instance.Tutorial) // Already bought desk
        {
            Tutorial.Instance.HideAllSteps();
            TutorialManager.Step = 30;
            Tutorial.Instance.Step31.SetActive(true);
        }

        if (MWStockroomDraggableObject.DraggableObject != null)
        {
            Destroy(MWStockroomDraggableObject.DraggableObject.gameObject);
        }
    }

    private void OnAddFurnitureError(Ralleno.Entities.Error error)
    {
        TransitionManager.Instance.LoadingAnimation = false;
        if (MWStockroomDraggableObject.DraggableObject != null)
        {
            Destroy(MWStockroomDraggableObject.DraggableObject.gameObject);
        }
    }

    public void MoveFurniture(Item item, int gridX, int gridY, IStockroomEntity stockroomEntity)
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("userId", Auth.UserId.ToString());
        param.Add("floorId", MWStore.Instance.Floor.ToString());
        param.Add("apiToken", Auth.AccessToken);
        string url = UrlManager.BuildApiUrl(UrlManager.StoreFurniture, param);
        // A selected shelf with an empty identifier is sent as identifier 0.
        int identifier = 0;
        if (!string.IsNullOrEmpty(MWShelf.SelectedShelf.StoreIdentifier))
        {
            identifier = int.Parse(MWShelf.SelectedShelf.StoreIdentifier);
        }

        WWWForm form = new WWWForm();
        form.AddField("itemId", item.Id.ToString());
        form.AddField("gridX", gridX);
        // The server gets the row minus one, clamped to 0..`GridRows`, so gridY 3 is sent as 2 and
        // gridY 0 stays 0. The local `position` keeps the unshifted row.
        form.AddField("gridY", Mathf.Clamp(gridY - 1, 0, MWGrid.Instance.GridRows));
        form.AddField("identifier", identifier);

        Position position = new Position();
        position.GridX = gridX;
        position.GridY = gridY;
        TransitionManager.Instance.LoadingAnimation = true;
        StoreController.Instance.MoveFurniture(url, form, item, position, identifier, stockroomEntity, OnMoveFurnitureSuccess, OnMoveFurnitureError);
    }

    private void OnMoveFurnitureSuccess(Item item, Position position, int identifier, IStockroomEntity stockroomEntity)
    {
        TransitionManager.Instance.LoadingAnimation = false;
        // For display categories the new column becomes the counter's X, and the counter and
        // register customizations are then deleted.
        if (item.Category == (int)ItemSubCategory.WALLPAPER || item.Category == (int)ItemSubCategory.FLOOR || item.Category == (int)ItemSubCategory.COUNTER || item.Category == (int)ItemSubCategory.REGISTER) // Display
        {
            MWGrid.DeselectStoreItem();
            StoreController.Instance.Store.Customization.CounterX = position.GridX;
            MWStore.Instance.DeleteCustomization(ItemSubCategory.COUNTER, true);
            MWStore.Instance.DeleteCustomization(ItemSubCategory.REGISTER, true);
        }
        else
        {
            MWGrid.DeselectStoreItem();
            stockroomEntity.DragReferencePlaced();
            // The shelf's stored position is updated first, and then the shelf is rebuilt at the
            // unshifted grid row.
            MWStore.Instance.SetNewShelfPosition(identifier.ToString(), position.GridX, position.GridY);
            MWStore.Instance.InitializeShelf(position.GridX, position.GridY, item, identifier.ToString());
        }

        if (MWStockroomDraggableObject.DraggableObject != null)
        {
            Destroy(MWStockroomDraggableObject.DraggableObject.gameObject);
        }
    }

    private void OnMoveFurnitureError(Ralleno.Entities.Error error)
    {
        TransitionManager.Instance.LoadingAnimation = false;
        if (MWStockroomDraggableObject.DraggableObject != null)
        {
            Destroy(MWStockroomDraggableObject.DraggableObject.gameObject);
        }
    }
}
