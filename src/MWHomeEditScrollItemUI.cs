/*
 * One cell of the home edit-mode item list: it shows an item's name, preview image and a price,
 * quantity or restock label, and turns clicks and drags into store, stockroom and delivery
 * actions. The list calls Initialize whenever the cell is bound to an item, and that resets
 * preview state, picks the label through SetLabelTag, InitPrice and SetCost, and sets up the
 * restock button and delivery bar for the active subcategory. Preview sprites arrive
 * asynchronously through AssetBundleLoader and are matched back to the cell by item id. Drag
 * events go either to the shared list scroll rect or to a draggable stockroom object, which is
 * chosen from the scroll rect's Available flag and the drag direction. Ownership and quantities
 * are kept in shared state on UserController, StoreController and MWHomeEditScrollViewUI.
 */
using Ralleno.Common;
using Ralleno.Common.Enums;
using Ralleno.Entities;
using Ralleno.Entities.Catalog;
using Ralleno.Controllers;
using Ralleno.Managers;
using Ralleno.Scenes.Home.EditMode;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class MWHomeEditScrollItemUI : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IInitializePotentialDragHandler, IScrollHandler
{
    /// <summary>
    /// Tag text colours: dollar prices, credit prices and stockroom quantities each get their own
    /// colour in SetLabelTag and SetCost.
    /// </summary>
    public static Color32 ColorCredits = new Color32(214, 64, 185, 255);
    public static Color32 ColorDollars = new Color32(70, 170, 43, 255);
    public static Color32 ColorQuantity = new Color32(31, 139, 192, 255);
    public static Color32 ColorOwn = new Color32(179, 0, 130, 255);

    public GameObject WrapperList;
    public Image ImagePreview;
    public Image ImageProgress;
    public GameObject ObjPreview;
    public GameObject ObjProgress;
    public Button Button;
    public Text TextName;
    public Item Item;
    public int ItemIndex;
    /// <summary>
    /// -1 makes sure the first assignment of any real quantity differs from the stored value, so
    /// the setter runs and the tag is drawn.
    /// </summary>
    [SerializeField] private int _quantity = -1;
    private HomeSceneCategory StockroomCategory;
    [SerializeField] private bool _isOwned = false;
    public GameObject ObjTag;
    public GameObject ObjTagCredits;
    public Text TextTag;
    public Currency Currency;
    public int CostCredits = 0;
    public int CostDollars = 0;
    public GameObject ObjButtonBuy;
    public Button ButtonBuy;
    public GameObject ObjButtonBuyCredits;
    public Text TextButtonBuyPrice;
    public GameObject ObjButtonRestock;
    public GameObject DeliveryBarObj;
    public static MWHomeEditScrollItemUI LastClicked;
    public bool IsLoadingPreview = false;
    public bool IsPreviewLoaded = false;
    public UnityAction<GameObject> OnIndexChangedAction;
    /// <summary>
    /// Set as soon as a drag starts and cleared only at the end of an item drag; while it is set,
    /// OnButtonClick does nothing, so releasing a drag does not also count as a click.
    /// </summary>
    private bool dragHappened = false;
    /// <summary>
    /// True when the cell shows a restock button in the inventory subcategory; it stops item drags
    /// and keeps Button non-interactable.
    /// </summary>
    private bool _dragBlocked = false;

    public int Quantity
    {
        get
        {
            return _quantity;
        }
        set
        {
            // The tag is redrawn only when the value really changes; assigning the same quantity
            // again does nothing.
            if (_quantity != value)
            {
                _quantity = value;
                SetLabelTag();
            }
        }
    }

    public bool IsOwned
    {
        get
        {
            // Ownership is read from the user's stockroom decoration list on every get, so the
            // backing field only caches the last answer.
            _isOwned = UserController.Instance.User.Stockroom.Decorations.Contains(Item.Id);

            return _isOwned;
        }
        set
        {
            // Keeps the shared decoration list free of duplicates and removes the id only when
            // present, so setting the same value twice is harmless.
            if (value)
            {
                if (!UserController.Instance.User.Stockroom.Decorations.Contains(Item.Id))
                {
                    UserController.Instance.User.Stockroom.Decorations.Add(Item.Id);
                }
            }
            else
            {
                if (UserController.Instance.User.Stockroom.Decorations.Contains(Item.Id))
                {
                    UserController.Instance.User.Stockroom.Decorations.Remove(Item.Id);
                }
            }

            _isOwned = value;
        }
    }

    private void OnEnable()
    {
        // Listeners are added here and removed in OnDisable as a pair, so a disabled cell gets no
        // quantity events and enabling it again does not subscribe twice.
        MWHomeEditScrollViewUI.Instance.OnItemQuantityChanged.AddListener(OnItemQuantityChanged);

        Button.onClick.AddListener(OnButtonClick);
        ButtonBuy.onClick.AddListener(OnButtonBuyClick);
        ObjButtonRestock.GetComponent<Button>().onClick.AddListener(OnRestockClick);
    }

    private void OnDisable()
    {
        MWHomeEditScrollViewUI.Instance.OnItemQuantityChanged.RemoveListener(OnItemQuantityChanged);

        Button.onClick.RemoveListener(OnButtonClick);
        ButtonBuy.onClick.RemoveListener(OnButtonBuyClick);
        ObjButtonRestock.GetComponent<Button>().onClick.RemoveListener(OnRestockClick);
    }

    /// <summary>
    /// Quantity changes are broadcast to every enabled cell; only the cell showing the matching
    /// item id updates.
    /// </summary>
    private void OnItemQuantityChanged(long id, int quantity)
    {
        if (Item.Id == id)
        {
            Quantity = quantity;
        }
    }

    /// <summary>
    /// Stores the list position this cell now shows and tells the optional subscriber which
    /// GameObject moved.
    /// </summary>
    public void ScrollCellIndex(int idx)
    {
        ItemIndex = idx;

        if (OnIndexChangedAction != null)
        {
            OnIndexChangedAction(gameObject);
        }
    }

    public void Initialize(Item item, HomeSceneCategory stockroomCategory, int quantity = 0)
    {
        // Stops coroutines still running from an earlier binding and clears preview flags so
        // LoadPreview starts over for the new item.
        StopAllCoroutines();

        IsPreviewLoaded = false;
        IsLoadingPreview = false;

        CostCredits = 0;
        CostDollars = 0;

        name = item.Id.ToString();
        Item = item;
        // Quantity is set before StockroomCategory, so if the setter redraws the tag it uses the
        // previous category; the explicit SetLabelTag call below redraws it with the new one.
        Quantity = quantity;
        StockroomCategory = stockroomCategory;

        ImagePreview.sprite = null;
        ObjPreview.SetActive(false);

        SetLabelName();
        SetLabelTag();
        LoadPreview();
        // In the inventory subcategory, an item already listed in the store's merchandise (keyed
        // by the id as a string) shows a restock button for the given quantity instead of being
        // draggable or clickable.
        if(MWHomeEditScrollViewUI.Instance.ActiveSubCategory == ItemSubCategory.INVENTORY)
        {
            var merchendise = StoreController.Instance.Store.Merchandise;
            if (merchendise.ContainsKey(item.Id.ToString()))
            {
                ObjButtonRestock.SetActive(true);
                ObjButtonRestock.GetComponentInChildren<Text>().text = "Restock x" + quantity;
                Button.interactable = false;
                ObjTag.SetActive(false);
                _dragBlocked = true;
            }else
            {
                ObjButtonRestock.SetActive(false);
                Button.interactable = true;
                ObjTag.SetActive(true);
                _dragBlocked = false;
            }
        }else
        {
            ObjButtonRestock.SetActive(false);
            Button.interactable = true;
            _dragBlocked = false;
            SetLabelTag();
        }
        // The delivery bar appears only when the user has a pending delivery for this item and the
        // delivery subcategory is open; in every other case it is hidden and clickability follows
        // _dragBlocked.
        if (IsDeliveryItem(item) && MWHomeEditScrollViewUI.Instance.ActiveSubCategory == ItemSubCategory.DELIVERY)
        {
            Button.interactable = false;
            DeliveryBarObj.SetActive(true);
            DeliveryBar deliveryBar = DeliveryBarObj.GetComponent<DeliveryBar>();
            var busyDelivery = UserController.Instance.User.Stockroom.Deliveries.FirstOrDefault(d => d.ItemId == item.Id);
            if (deliveryBar != null && busyDelivery != null)
            {
                // The stored delivery time is parsed and converted to UTC so it can be compared
                // with DateTime.UtcNow.
                DateTime deliveryTime = Convert.ToDateTime(busyDelivery.Time).ToUniversalTime();
                // A delivery whose time has passed is received right away: the item leaves the
                // delivery list, its quantity is added to the inventory count (or a new entry is
                // made), and the view is refreshed; the early return skips setting up the bar.
                if (DateTime.Compare(deliveryTime, DateTime.UtcNow) < 0)
                {
                    MWHomeEditScrollViewUI.Instance.ReceiveDeliveries();
                    MWHomeEditScrollViewUI.Instance.ItemsLists[ItemSubCategory.DELIVERY].Remove(item.Id);
                    var inventoryDictionary = MWHomeEditScrollViewUI.Instance.ItemsLists[ItemSubCategory.INVENTORY];

                    if (inventoryDictionary.ContainsKey(item.Id))
                    {
                        inventoryDictionary[item.Id] += busyDelivery.Quantity;
                    }
                    else
                    {
                        inventoryDictionary.Add(item.Id, busyDelivery.Quantity);
                    }

                    MWHomeEditScrollViewUI.Instance.RefreshActiveCategory();
                    return;
                }
                // The delivery duration is found by matching the delivery's quantity; with no
                // match the bar is left as it was.
                var dTime = GameController.Instance.Game.DeliveryTimes.FirstOrDefault(d => d.Quantity == busyDelivery.Quantity);
                if (dTime != null)
                {
                    deliveryBar.DeliveryIn = deliveryTime;
                    deliveryBar.DeliveryTimes = dTime.Time;
                }
            }


        }
        else
        {
            DeliveryBarObj.SetActive(false);
            Button.interactable = !_dragBlocked;
        }

    }

    /// <summary>
    /// True if any pending stockroom delivery refers to this item's id.
    /// </summary>
    private bool IsDeliveryItem(Item item)
    {
        return UserController.Instance.User.Stockroom.Deliveries.Any(delivery => delivery.ItemId == item.Id);
    }

    private void LoadPreview()
    {
        // Once a download has started or a sprite is shown, later calls do nothing until
        // Initialize clears both flags.
        if (IsLoadingPreview || IsPreviewLoaded)
        {
            return;
        }

        IsLoadingPreview = true;

        // Prefers an ST asset and falls back to SR; ST loads from the Preview bundle and SR from
        // the Store bundle. With neither, the method returns while IsLoadingPreview stays true.
        var asset = Item.Assets.FirstOrDefault(x => x.DisplayType == ItemDisplayType.ST.ToString()) ??
            Item.Assets.FirstOrDefault(x => x.DisplayType == ItemDisplayType.SR.ToString());

        if (asset == null)
        {
            return;
        }

        AssetBundleType assetBundleType = AssetBundleType.Preview;

        if (asset.DisplayType == ItemDisplayType.ST.ToString())
        {
            assetBundleType = AssetBundleType.Preview;
        }
        else if (asset.DisplayType == ItemDisplayType.SR.ToString())
        {
            assetBundleType = AssetBundleType.Store;
        }

        string url = UrlManager.BuildAssetBundleUrl(Item.Id, assetBundleType);

        // Only the single chosen asset id is requested, and the keeper is created with a count of
        // 1 to match.
        List<string> assetsIds = new List<string>() { asset.Id.ToString() };
        AssetBundleKeeper keeper = new AssetBundleKeeper(Item.Id, url, 1, assetsIds, OnAssetBundleDowloaded);

        AssetBundleLoader.Instance.Download(keeper);
    }

    private void SetLabelName()
    {
        TextName.text = Item.Name;
    }

    /// <summary>
    /// Credits icon is hidden first and SetCost turns it back on only for credit prices. Stockroom
    /// shows the quantity as e.g. "x3", furniture shows a price tag, and decorations show a buy
    /// button with a price or "APPLY" when owned; other categories change nothing beyond the
    /// credits icon.
    /// </summary>
    private void SetLabelTag()
    {
        ObjTagCredits.SetActive(false);

        switch (StockroomCategory)
        {
            case HomeSceneCategory.STOCKROOM:
                ObjTag.SetActive(true);
                ObjButtonBuy.SetActive(false);

                TextTag.text = string.Format("x{0}", Quantity);
                TextTag.color = ColorQuantity;
                break;
            case HomeSceneCategory.FURNITURE:
                ObjTag.SetActive(true);
                ObjButtonBuy.SetActive(false);

                InitPrice();
                break;
            case HomeSceneCategory.DECORATIONS:
                ObjTag.SetActive(false);
                ObjButtonBuy.SetActive(true);
                ObjButtonBuyCredits.SetActive(false);

                if (IsOwned)
                {
                    TextButtonBuyPrice.text = "APPLY";
                }
                else
                {
                    InitPrice();
                }
                break;
        }
    }

    /// <summary>
    /// Items with no required level are priced in credits. Otherwise a user below the level pays in
    /// credits and one at or above it pays in dollars; e.g. required level 10 with user level 7
    /// gives credits, user level 10 gives dollars.
    /// </summary>
    public void InitPrice()
    {
        CostDollars = Item.CostInCoins;
        CostCredits = Item.CostInCredits;

        if (Item.RequiredLevel != 0)
        {
            if (UserController.Instance.Level < Item.RequiredLevel)
            {
                Currency = Currency.MallCredits;
            }
            else
            {
                Currency = Currency.MallDollars;
            }
        }
        else
        {
            Currency = Currency.MallCredits;
        }

        SetCost(Currency);
    }

    private void SetCost(Currency currency)
    {
        int cost = 0;

        // If the cost in the chosen currency is zero, the other currency is shown; e.g. dollars
        // chosen with CostDollars 0 and CostCredits 50 shows "50" with the credits icon.
        switch (currency)
        {
            case Currency.MallDollars:
                if (CostDollars != 0)
                {
                    currency = Currency.MallDollars;
                    cost = CostDollars;
                }
                else
                {
                    currency = Currency.MallCredits;
                    cost = CostCredits;
                }
                break;
            case Currency.MallCredits:
                if (CostCredits != 0)
                {
                    currency = Currency.MallCredits;
                    cost = CostCredits;
                }
                else
                {
                    currency = Currency.MallDollars;
                    cost = CostDollars;
                }

                break;
        }

        // Stockroom and furniture cells put the price on the tag, and decorations put it on the
        // buy button; dollars show as "$" plus the formatted amount, credits as the plain number
        // with the credits icon.
        switch (StockroomCategory)
        {
            case HomeSceneCategory.STOCKROOM:
            case HomeSceneCategory.FURNITURE:
                switch (currency)
                {
                    case Currency.MallDollars:
                        ObjTagCredits.SetActive(false);
                        TextTag.text = string.Format("${0}", MWFormatting.ApplyDecimalFormatting(cost));
                        TextTag.color = ColorDollars;
                        break;
                    case Currency.MallCredits:
                        ObjTagCredits.gameObject.SetActive(true);
                        TextTag.text = cost.ToString();
                        TextTag.color = ColorCredits;
                        break;
                }
                break;
            case HomeSceneCategory.DECORATIONS:
                switch (currency)
                {
                    case Currency.MallDollars:
                        ObjButtonBuyCredits.SetActive(false);
                        TextButtonBuyPrice.text = string.Format("${0}", MWFormatting.ApplyDecimalFormatting(cost));
                        break;
                    case Currency.MallCredits:
                        ObjButtonBuyCredits.gameObject.SetActive(true);
                        TextButtonBuyPrice.text = cost.ToString();
                        break;
                }

                break;
        }
    }

    private void OnAssetBundleDowloaded(AssetBundleKeeper keeper)
    {
        // A cell bound to a different item since the download began discards the result, so a late
        // download cannot show the wrong preview.
        if (keeper.Id != Item.Id)
        {
            return;
        }

        string firstAsset = keeper.AssetsIds.FirstOrDefault();

        Sprite sprite = new Sprite();

        // If the requested asset is missing from the result, the method returns without clearing
        // IsLoadingPreview, so LoadPreview will not try again until Initialize runs.
        if (firstAsset != null && !keeper.Assets.TryGetValue(firstAsset, out sprite))
        {
            return;
        }

        if (sprite != null)
        {
            ObjProgress.SetActive(false);
            ObjPreview.SetActive(true);
            ImagePreview.sprite = sprite;

            IsPreviewLoaded = true;
        }

        IsLoadingPreview = false;
    }

    /// <summary>
    /// Ignored while a drag is in progress; otherwise plays the click sound and previews the item
    /// in the store for the active subcategory.
    /// </summary>
    public void OnButtonClick()
    {
        if (dragHappened)
        {
            return;
        }

        SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickSound);

        MWStore.Instance.SetCustomizationVisual(Item, MWHomeEditScrollViewUI.Instance.ActiveSubCategory);
    }

    public void OnButtonBuyClick()
    {
        SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickSound);

        // Records this cell in the shared static before the purchase or apply call is made.
        LastClicked = this;

        // Only decorations act on the buy button: an owned item is applied, any other is bought.
        switch (StockroomCategory)
        {
            case HomeSceneCategory.DECORATIONS:
                if (IsOwned)
                {
                    MWStockroomActions.Instance.AddFurniture(Item, 0, 0);
                }
                else
                {
                    MWStockroomActions.Instance.BuyFurniture(Item, 0, 0);
                }
                break;
        }
    }

    public void OnRestockClick()
    {
        SoundManager.Instance.PlaySingle(SoundManager.Instance.ClickSound);

        // User, floor, item and access token go in the query string, and the quantity goes in the
        // form body.
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("userId", Auth.UserId.ToString());
        param.Add("floorId", MWStore.Instance.Floor.ToString());
        param.Add("itemId", Item.Id.ToString());
        param.Add("apiToken", Auth.AccessToken);

        string url = UrlManager.BuildApiUrl(UrlManager.StoreRestockGoodOnFurniture, param);

        WWWForm form = new WWWForm();
        form.AddField("quantity", Quantity);

        StoreController.Instance.RestockGoodOnFurniture(
            url,
            form,
            RestockGoodOnFurnitureSuccess,
            RestockGoodOnFurnitureError
        );
        // Local state is updated straight after the request is sent, without waiting for the
        // callbacks: the item leaves the inventory list, the view refreshes, and the quantity is
        // added to the store's merchandise count if the item is listed there.
        MWHomeEditScrollViewUI.Instance.ItemsLists[ItemSubCategory.INVENTORY].Remove(Item.Id);
        MWHomeEditScrollViewUI.Instance.RefreshActiveCategory();
        var restockedDict = StoreController.Instance.Store.Merchandise;
        var currentRestockedItemId = Item.Id.ToString();
        if (restockedDict.ContainsKey(currentRestockedItemId))
        {
            restockedDict[currentRestockedItemId] += Quantity;
        }
    }

    private static void RestockGoodOnFurnitureSuccess()
    {

    }

    private static void RestockGoodOnFurnitureError(Error error)
    {

    }

    /// <summary>
    /// Adds the item to the user's decorations, applies it in the store and redraws the label, so a
    /// decoration cell now shows "APPLY".
    /// </summary>
    public void MakeOwned()
    {
        IsOwned = true;
        MWStore.Instance.SetCustomizationStore(Item.Id, MWHomeEditScrollViewUI.Instance.ActiveSubCategory);
        MWStore.Instance.SetCustomizationVisual(Item, MWHomeEditScrollViewUI.Instance.ActiveSubCategory);
        SetLabelTag();
    }

    /// <summary>
    /// dragHappened is set for any drag, but a draggable object is spawned only for stockroom or
    /// furniture when the movement is more horizontal than vertical; e.g. a delta of (12, 3) spawns
    /// one and (3, 12) does not. Any earlier draggable object is destroyed first, so only one
    /// exists at a time.
    /// </summary>
    private void StartDragging(PointerEventData eventData)
    {
        dragHappened = true;

        switch (MWHomeEditScrollViewUI.Instance.ActiveCategory)
        {
            case HomeSceneCategory.STOCKROOM:
            case HomeSceneCategory.FURNITURE:
                if (Mathf.Abs(eventData.delta.x) > Mathf.Abs(eventData.delta.y))
                {
                    MWStockroomDraggableObject.DraggingSR = true;
                    MWStockroomDraggableObject.DragScrollItemUI = this;

                    if (MWStockroomDraggableObject.DraggableObject != null)
                    {
                        Destroy(MWStockroomDraggableObject.DraggableObject.GameObject);
                    }

                    MWStockroomDraggableObject.DraggableObject = MWStockroomDraggableObject.Spawn();
                    MWStockroomDraggableObject.DraggableObject.DragSource = StockroomDragSource.UI;
                    MWStockroomDraggableObject.DraggableObject.Init(Item);
                    MWStockroomDraggableObject.DraggableObject.OnBeginDrag(eventData);
                }
                break;
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // The list's scroll rect is two levels up the hierarchy; while it reports Available, the
        // drag belongs to the list and is passed on to it instead of starting an item drag.
        WrapperList = transform.parent.parent.gameObject;

        if (WrapperList != null)
        {
            var loopScrollView = WrapperList.GetComponent<LoopVerticalScrollRect>();
            if (loopScrollView != null && loopScrollView.Available)
            {
                if (MWHomeEditScrollViewUI.Instance != null)
                {
                    MWHomeEditScrollViewUI.Instance.ScrollRectItems.OnBeginDrag(eventData);
                }
                return;
            }
        }

        if (_dragBlocked)
        {
            return;
        }

        StartDragging(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        WrapperList = transform.parent.parent.gameObject;

        if (WrapperList != null)
        {
            var loopScrollView = WrapperList.GetComponent<LoopVerticalScrollRect>();
            if (loopScrollView != null && loopScrollView.Available)
            {
                MWHomeEditScrollViewUI.Instance.ScrollRectItems.OnDrag(eventData);
                return;
            }
        }

        if (_dragBlocked)
        {
            return;
        }

        // Covers drags whose begin event was passed to the list or did not spawn an object, so
        // item dragging can still start mid-drag.
        if (!dragHappened)
        {
            StartDragging(eventData);
        }

        // Vertical drags that spawned nothing stop here.
        if (!MWStockroomDraggableObject.DraggingSR)
        {
            return;
        }

        if (MWStockroomDraggableObject.DraggableObject != null)
        {
            MWStockroomDraggableObject.DraggableObject.OnDrag(eventData);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        WrapperList = transform.parent.parent.gameObject;

        if (WrapperList != null)
        {
            LoopVerticalScrollRect loopScrollView = WrapperList.GetComponent<LoopVerticalScrollRect>();
            if (loopScrollView != null && loopScrollView.Available)
            {
                MWHomeEditScrollViewUI.Instance.ScrollRectItems.OnEndDrag(eventData);
                return;
            }
        }

        if (_dragBlocked)
        {
            return;
        }

        // Clearing the flag here lets clicks work again; it is skipped when the drag was passed to
        // the list or the cell is blocked.
        dragHappened = false;

        if (MWStockroomDraggableObject.DraggingSR && MWStockroomDraggableObject.DraggableObject != null)
        {
            MWStockroomDraggableObject.DraggableObject.OnEndDrag(eventData);
        }

        if (MWHomeEditScrollViewUI.Instance == null)
        {
            return;
        }
        // Makes the list scrollable again and closes the scroll rect's drag state after an item
        // drag ends.
        MWHomeEditScrollViewUI.Instance.ScrollRectItems.Available = true;
        MWHomeEditScrollViewUI.Instance.ScrollRectItems.OnEndDrag(eventData);
    }

    public void OnInitializePotentialDrag(PointerEventData eventData)
    {
        // While a stockroom object is being dragged, the list gets no potential-drag or scroll
        // events, so it stays still under the drag.
        if (MWStockroomDraggableObject.DraggingSR)
        {
            return;
        }

        MWHomeEditScrollViewUI.Instance.ScrollRectItems.OnInitializePotentialDrag(eventData);
    }

    public void OnScroll(PointerEventData eventData)
    {
        if (MWStockroomDraggableObject.DraggingSR)
        {
            return;
        }

        MWHomeEditScrollViewUI.Instance.ScrollRectItems.OnScroll(eventData);
    }
}

/// <summary>
/// Concrete UnityEvent carrying an item id and its new quantity, matching the OnItemQuantityChanged
/// handler signature.
/// </summary>
public class ItemQuantityChangedEvent : UnityEvent<long, int> { }
