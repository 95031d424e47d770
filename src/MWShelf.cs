/*
 * A piece of furniture standing on the store grid (a shelf, a rack, a lamp, the counter): its sprite, its goods by
 * slot (1-based outside, IndexInShelf 0-based on the goods), and in edit mode its selection (a tap) and its move
 * (a drag of the selected piece spawns the stockroom draggable with this shelf as the source).
 */
using System.Collections.Generic;
using System.Linq;
using Ralleno.Common.Enums;
using Ralleno.Entities.Catalog;
using Ralleno.Managers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Pointer events are split by selection. A tap selects or deselects, a drag of the selected shelf
/// moves it through the stockroom draggable, and any other drag pans the home camera.
/// </summary>
public class MWShelf : MonoBehaviour, IStockroomEntity, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public class ShelfClickEvent : UnityEvent<bool> { }

    public static ShelfClickEvent OnShelfClick = new ShelfClickEvent();
    public static MWShelf SelectedShelf;
    private static bool _shelfSelected;

    public static bool IsShelfSelected
    {
        get { return _shelfSelected; }
        // Every set raises OnShelfClick with the new value, even when the value is unchanged.
        set
        {
            _shelfSelected = value;
            if (OnShelfClick != null)
                OnShelfClick.Invoke(value);
        }
    }

    public Item Item;
    public string StoreIdentifier;
    public MWCell Cell;
    public SpriteRenderer Renderer;
    public ItemSubCategory Category;
    public int GridSlotsWidth;
    public int GridSlotsHeight;
    public int IndividualItemWidth;
    public float GoodsContainerX;
    public float GoodsContainerY;
    public int GoodsContainerWidth;
    public int GoodsContainerHeight;
    public int MaxGoods;
    public bool IsHanger;

    /// <summary>
    /// Goods are keyed by 1-based slot. Entries may hold null, so lookups also test the good
    /// itself.
    /// </summary>
    private readonly Dictionary<int, MWStoreItem> _goods = new Dictionary<int, MWStoreItem>();
    private BoxCollider _boxCollider;

    private void Awake()
    {
        Renderer = gameObject.AddComponent<SpriteRenderer>();
        _boxCollider = gameObject.AddComponent<BoxCollider>();
    }

    private void OnEnable()
    {
        MWStockroomDraggableObject.OnDragginSR.AddListener(OnDraggingSr);
    }

    private void OnDisable()
    {
        MWStockroomDraggableObject.OnDragginSR.RemoveListener(OnDraggingSr);
    }

    private void OnDraggingSr(bool state)
    {
        // During any stockroom drag, every enabled shelf turns its collider off, so it stops
        // catching pointer raycasts.
        _boxCollider.enabled = !state;
    }

    /// <summary>The furniture's store sprite ("SR" asset), from the client's sprites or its asset bundle.</summary>
    public void Render()
    {
        // The collider spans the footprint. Example: 3 by 2 slots with 0.5 cells gives 1.5 by 1.0.
        _boxCollider.size = new Vector3(GridSlotsWidth * MWGrid.Instance.CellWidth, GridSlotsHeight * MWGrid.Instance.CellHeight, 0.1f);
        // The pivot sits at the top-left cell's centre, so the centre shifts right and down by
        // half of the extra cells. Example: 3 by 2 slots gives (0.5, -0.25).
        _boxCollider.center = new Vector3((GridSlotsWidth - 1) * MWGrid.Instance.CellWidth / 2f, -(GridSlotsHeight - 1) * MWGrid.Instance.CellHeight / 2f, -0.5f);

        // Without an SR asset the collider is still sized, but no sprite is set.
        Asset asset = Item.Assets.FirstOrDefault(x => x.DisplayType == ItemDisplayType.SR.ToString());
        if (asset == null)
            return;

        // With no sprite in the client, the bundle is downloaded for just this asset id, and the
        // sprite is set in the callback.
        if (SpriteManager.IsSpriteExistInClient(Item.Id))
        {
            SetSprite(Resources.Load<Sprite>("Sprites/Items/" + Item.Id + "/Store/" + asset.Id));
        }
        else
        {
            string url = UrlManager.BuildAssetBundleUrl(Item.Id, AssetBundleType.Store);
            var keeper = new AssetBundleKeeper(Item.Id, url, 1, new List<string> { asset.Id.ToString() }, OnAssetBundleDowloaded);
            AssetBundleLoader.Instance.Download(keeper);
        }
    }

    private void OnAssetBundleDowloaded(AssetBundleKeeper keeper)
    {
        Sprite sprite;
        // Unity's overloaded equality makes this false once the shelf was destroyed during the
        // download, so a late callback is skipped.
        if (this != null && keeper.Assets.TryGetValue(keeper.AssetsIds.First(), out sprite))
            SetSprite(sprite);
    }

    private void SetSprite(Sprite sprite)
    {
        Renderer.sprite = sprite;
        // The counter draws above the other furniture. Every other piece sorts at -1003, the same
        // order as the hangers.
        Renderer.sortingOrder = Category == ItemSubCategory.COUNTER ? 3000 : -1003;
        transform.localScale = MWGrid.GraphicsScale;
    }

    public bool ContainsGoods()
    {
        return _goods.Values.Any(good => good != null);
    }

    /// <summary>The slot the good goes to: the one under the pointer (1-based, kept within the shelf) when it is free,
    /// else the nearest free one; 0 when the shelf is full.</summary>
    public int GetFreeSpotIndex(int shelfSlot)
    {
        int slot = Mathf.Clamp(shelfSlot, 1, MaxGoods);
        // Free slots are sorted by distance from the clamped slot. Ties go to the lower slot,
        // because the range ascends and OrderBy is stable. Example: with 4 slots where 2 and 3 are
        // taken, a request for 3 gives 4. A full shelf or a MaxGoods of 0 gives 0.
        return Enumerable.Range(1, MaxGoods).Where(i => !IsTaken(i)).OrderBy(i => Mathf.Abs(i - slot)).FirstOrDefault();
    }

    private bool IsTaken(int index)
    {
        MWStoreItem good;
        return _goods.TryGetValue(index, out good) && good != null;
    }

    public MWStoreItem SetItem(Item item, int index)
    {
        var go = new GameObject();
        var storeItem = go.AddComponent<MWStoreItem>();
        // An index outside 1..MaxGoods still yields a good, but it is not stored, so IsTaken and
        // ContainsGoods do not see it.
        storeItem.Init(item, this, index - 1);
        if (index >= 1 && index <= MaxGoods)
        {
            _goods[index] = storeItem;
        }
        return storeItem;
    }

    public void RemoveItem(MWStoreItem item)
    {
        // IndexInShelf is 0-based, so one is added to reach the slot key.
        _goods.Remove(item.IndexInShelf + 1);
        Destroy(item.gameObject);
    }

    /// <summary>An empty hanger on a rack's slot (0-based), drawn behind the goods.</summary>
    public void PlaceHanger(int i)
    {
        var hanger = new GameObject("Hanger " + (i + 1)).AddComponent<SpriteRenderer>();
        hanger.sprite = Resources.Load<Sprite>("Sprites/Home/Hanger");
        hanger.sortingOrder = -1003;
        hanger.transform.SetParent(transform);
        // The hanger is centred in its slot, measured in catalogue pixels and divided by
        // PositionScale. Example: X 10, slot width 20 and i 1 give 40 pixels, which is 0.4 units
        // at the default scale of 100.
        hanger.transform.localPosition = new Vector3(GoodsContainerX + IndividualItemWidth * (i + 0.5f), -GoodsContainerY, 0f) / MWGrid.PositionScale;
    }

    public void ReturnShelf()
    {
        Remove();
    }

    public void SellShelf()
    {
        Remove();
    }

    /// <summary>The shelf was moved: the old one leaves the grid with its goods (the new one brings them again).</summary>
    public void DragReferencePlaced()
    {
        // The goods are destroyed first, because only this shelf's dictionary refers to them.
        foreach (var good in _goods.Values.Where(good => good != null))
        {
            Destroy(good.gameObject);
        }
        Remove();
    }

    private void Remove()
    {
        // Cell is null for a shelf that SetShelf never placed, and then only the object is
        // destroyed.
        if (Cell != null)
        {
            Cell.RemoveShelf();
            Cell.Shelf = null;
        }
        Destroy(gameObject);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // A tap that ends a camera drag, or one made outside edit mode, is ignored.
        if (MWHomeCameraDrag.Instance.DragHappened || !MWHomeEditUI.Instance.EditMode)
            return;

        // A second tap on the selected shelf deselects it. DeselectStoreItem clears the store-item
        // selection and the shelf selection.
        if (SelectedShelf == this)
        {
            MWGrid.DeselectStoreItem();
            return;
        }

        MWGrid.DeselectStoreItem();
        SelectedShelf = this;
        IsShelfSelected = true;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (SelectedShelf == this)
        {
            MWStockroomDraggableObject.DraggingSR = true;

            if (MWStockroomDraggableObject.DraggableObject != null)
            {
                // Any leftover draggable is destroyed, so only one exists at a time.
                Destroy(MWStockroomDraggableObject.DraggableObject.gameObject);
            }

            MWStockroomDraggableObject.DraggableObject = MWStockroomDraggableObject.Spawn();
            MWStockroomDraggableObject.DraggableObject.DragSource = StockroomDragSource.Store;
            // With this shelf as the source, MWGrid treats its current cells as free while it is
            // moved.
            MWStockroomDraggableObject.DraggableObject.SourceStockroomEntity = this;
            MWStockroomDraggableObject.DraggableObject.Init(Item);
            MWStockroomDraggableObject.DraggableObject.OnBeginDrag(eventData);
        }
        else
        {
            MWHomeCameraDrag.Instance.OnBeginDrag(eventData);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        // OnDrag and OnEndDrag go to the draggable only when both the static flag and the
        // selection still hold.
        if (MWStockroomDraggableObject.DraggingSR && SelectedShelf == this)
        {
            if (MWStockroomDraggableObject.DraggableObject != null)
                MWStockroomDraggableObject.DraggableObject.OnDrag(eventData);
        }
        else
        {
            MWHomeCameraDrag.Instance.OnDrag(eventData);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (MWStockroomDraggableObject.DraggingSR && SelectedShelf == this)
        {
            if (MWStockroomDraggableObject.DraggableObject != null)
                MWStockroomDraggableObject.DraggableObject.OnEndDrag(eventData);
        }

        // The camera's end-drag runs in both cases, including after a shelf move.
        MWHomeCameraDrag.Instance.OnEndDrag(eventData);
    }
}
