/*
 * Places one catalog item on a store shelf. Init records the item and shelf, prefers an SR asset
 * over an ST asset, and either loads the sprite from Resources or downloads an asset bundle whose
 * callback reaches Render. Render sets the sprite and sorting order, adds a collider and starts
 * PlaceStoreItem, which computes scale and local position from the shelf's container values. A
 * static selection flag and the static SelectedStoreItem are shared by all instances. In edit mode
 * a click toggles selection with a pulsing alpha. Dragging the selected item spawns a stockroom
 * draggable; other drags are passed to the camera.
 */
using System.Collections.Generic;
using System.Linq;
using Ralleno.Common;
using Ralleno.Common.Enums;
using Ralleno.Entities.Catalog;
using Ralleno.Events;
using Ralleno.Managers;
using UnityEngine;
using UnityEngine.EventSystems;
#pragma warning disable 618

public class MWStoreItem :
    MonoBehaviour,
    IPointerClickHandler,
    IBeginDragHandler,
    IDragHandler,
    IEndDragHandler,
    IStockroomEntity
{
    public Item Item;
    /// <summary>
    /// Shared by every instance; set it through IsStoreItemSelected so that OnStoreItemClick fires.
    /// </summary>
    private static bool _storeItemSelected;
    public static UnityEventBool OnStoreItemClick = new UnityEventBool();
    private SpriteRenderer _renderer;
    public long ID;
    private Transform _transform;
    public MWShelf ShelfParent;
    public int IndexInShelf;
    public Asset Asset;
    public Vector2 Pivot;
    public ItemSubCategory Category;
    public bool IsHangs;
    [SerializeField]
    private int _quantity;
    public Vector3 V3PivotFix;
    public Vector3 V3Offset;
    public Vector3 V3Container;
    public Vector3 V3InShelf;
    public Vector3 V3PivotReverse;
    public Vector3 V3ContainerSize;

    private BoxCollider _boxCollider;
    private Coroutine _animationCoroutine;

    public static bool IsStoreItemSelected
    {
        get { return _storeItemSelected; }
        set
        {
            // The early return means listeners are told only about real changes.
            if (_storeItemSelected == value) return;
            _storeItemSelected = value;
            if (OnStoreItemClick != null)
                OnStoreItemClick.Invoke(value);
        }
    }

    public SpriteRenderer Renderer
    {
        get
        {
            // The first access adds a new SpriteRenderer rather than fetching an existing one, so
            // touching Renderer creates the component.
            if (_renderer == null)
                _renderer = gameObject.AddComponent<SpriteRenderer>();

            return _renderer;
        }
    }

    public Transform Transform
    {
        get
        {
            if (_transform == null)
                _transform = gameObject.GetComponent<Transform>();

            return _transform;
        }
    }

    public int Quantity
    {
        get { return _quantity; }
        set { _quantity = value; }
    }

    private static void OnShelfClick(bool state)
    {
        // Static handler, registered once by the static constructor: it plays the shelf click
        // sound and clears the shared selection.
        SoundManager.Instance.PlaySingle(SoundManager.Instance.StoreShelfClickSound);
        IsStoreItemSelected = false;
    }

    private void OnEnable()
    {
        // Subscribed only while enabled, so disabled items ignore stockroom drag state changes.
        MWStockroomDraggableObject.OnDragginSR.AddListener(OnDraggingSr);
    }

    private void OnDisable()
    {
        MWStockroomDraggableObject.OnDragginSR.RemoveListener(OnDraggingSr);
    }
    private void OnDraggingSr(bool state)
    {
        // The collider exists only after Render, so before that this does nothing; it turns the
        // collider off while a stockroom drag is active and back on afterwards.
        if (_boxCollider != null)
            _boxCollider.enabled = !state;
    }

    static MWStoreItem()
    {
        // A static constructor runs once per type, so this listener is added once however many
        // items exist.
        MWShelf.OnShelfClick.AddListener(OnShelfClick);
    }

    public void Init(Item item, MWShelf shelf, int indexInShelf)
    {

        IndexInShelf = indexInShelf;
        ShelfParent = shelf;
        name = item.Name;
        Item = item;
        ID = item.Id;
        Category = (ItemSubCategory) item.Category;

        // Without a cell the object keeps its current parent, but its position and scale are still
        // reset.
        if (shelf.Cell != null)
        {
            Transform.SetParent(shelf.Cell.Transform);
        }

        Transform.localPosition = Vector3.zero;
        Transform.localScale = Vector3.one;

        // Relies on the numeric order of ItemSubCategory: any value from SHIRTS through DRESSES,
        // or from SWIMSUITS through SKIRTS, counts as hanging. PlaceStoreItem then uses an offset
        // instead of a pivot reverse.
        IsHangs = ((ItemSubCategory.SHIRTS <= Category && Category <= ItemSubCategory.DRESSES) || (ItemSubCategory.SWIMSUITS <= Category && Category <= ItemSubCategory.SKIRTS) || Category == ItemSubCategory.TATTOOS || ItemSubCategory.BACKACCESSORY == Category);

        var asset = item.Assets.FirstOrDefault(x => x.DisplayType == ItemDisplayType.SR.ToString());

        if (asset == null)
        {
            asset = item.Assets.FirstOrDefault(x => x.DisplayType == ItemDisplayType.ST.ToString());
        }

        // If the item has neither an SR nor an ST asset, nothing is rendered and no collider is
        // added.
        if (asset == null) return;
        Asset = asset;

        if (Category == ItemSubCategory.REGISTER)
        {
            // Only one register entity is kept: the previous one's renderer object is destroyed
            // and its entry is removed before the new one is added.
            var old_register = MWStore.Instance.StoreStruct.Entities.FirstOrDefault(x => x.SubCategory == ItemSubCategory.REGISTER);
            if (old_register != null)
            {
                Destroy(old_register.Renderer.gameObject);
                MWStore.Instance.StoreStruct.Entities.Remove(old_register);
            }

            var register = new StoreStruct.StoreEntity();
            register.Id = item.Id;
            register.SubCategory = ItemSubCategory.REGISTER;
            // Reading Renderer here creates the SpriteRenderer before any sprite exists.
            register.Renderer = Renderer;
            MWStore.Instance.StoreStruct.Entities.Add(register);
        }

        // SR assets come from the Store bundle and ST assets from the Preview bundle; Preview is
        // the default.
        AssetBundleType displayType = AssetBundleType.Preview;

        if (asset.DisplayType == ItemDisplayType.ST.ToString())
        {
            displayType = AssetBundleType.Preview;
        }
        else if (asset.DisplayType == ItemDisplayType.SR.ToString())
        {
            displayType = AssetBundleType.Store;
        }

        if (SpriteManager.IsSpriteExistInClient(item.Id, 0))
        {
            // The path is built from the item id, the bundle type and the asset id, e.g. item 5
            // with asset 9 from a Store bundle gives Sprites/Items/5/Store/9.
            var storeSprite = Resources.Load<Sprite>("Sprites/Items/" + item.Id + "/" + displayType + "/" + asset.Id);
            Render(storeSprite);
        }
        else
        {
            string assetBundleUrl = UrlManager.BuildAssetBundleUrl(item.Id, displayType);
            var ids = new List<string> { asset.Id.ToString() };

            // Requests one asset by id; the loader reports back through OnAssetBundleDowloaded.
            var keeper = new AssetBundleKeeper(item.Id, assetBundleUrl, 1, ids, OnAssetBundleDowloaded);
            AssetBundleLoader.Instance.Download(keeper);
        }
    }

    private void OnAssetBundleDowloaded(AssetBundleKeeper keeper)
    {
        // If the keeper lists no id, the newly constructed Sprite goes to Render; if the id is
        // missing from Assets, the method returns without rendering.
        string id = keeper.AssetsIds.FirstOrDefault();
        var sprite = new Sprite();

        if (id != null)
        {
            if (!keeper.Assets.TryGetValue(id, out sprite)) return;
        }

        Render(sprite);
    }

    private void Render(Sprite sprite)
    {
        // A null sprite skips sprite setup and placement, but the collider below is still added.
        if (sprite != null)
        {
            Renderer.sprite = sprite;
            StartCoroutine(PlaceStoreItem());

            if (Category == ItemSubCategory.REGISTER)
            {
                // Registers sort at 3001 and other items at -1002; ceiling or floor cells add 10,
                // e.g. a floor item ends at -992.
                Renderer.sortingOrder = 3001;
            }
            else
            {
                Renderer.sortingOrder = -1002;
            }

            if (
                (ShelfParent.Cell != null && ShelfParent.Cell.Type == StoreCellType.Ceiling) |
                (ShelfParent.Cell != null && ShelfParent.Cell.Type == StoreCellType.Floor))
            {
                Renderer.sortingOrder += 10;
            }
        }

        // The new collider is synced at once with the current drag state so that it starts
        // disabled during a stockroom drag.
        _boxCollider = gameObject.AddComponent<BoxCollider>();
        _boxCollider.center = new Vector3(0f, 0f, -0.5f);
        OnDraggingSr(MWStockroomDraggableObject.DraggingSR);

        if (Category == ItemSubCategory.REGISTER && MWStore.Instance.ApplyingTemporaryCustomization)
        {
            // Rendering the register ends the temporary customization flag on the store.
            MWStore.Instance.ApplyingTemporaryCustomization = false;
        }
    }
    /// <summary>
    /// Weird fix for sprite placement
    /// </summary>
    /// <returns></returns>
    private System.Collections.IEnumerator PlaceStoreItem()
    {
        // Polls each frame for up to about ten seconds of frame time until the shelf or this item
        // has a sprite. It then places the item once and stops. If neither appears in time, the
        // item is never positioned.
        float timeout = 10f;
        float elapsed = 0f;
        while (elapsed <= timeout)
        {
            elapsed += Time.deltaTime;
            if (ShelfParent.Renderer.sprite != null || Renderer.sprite != null)
            {
                // Resets to the grid scale first, so the fit-to-slot shrink below never compounds.
                Transform.localScale = MWGrid.GraphicsScale;

                if (Renderer.sprite != null)
                {
                    // Shrinks the sprite to the slot width, e.g. slot 50 and sprite 100 halves the
                    // scale. This applies only to non-SR, non-DR assets on shelves other than
                    // racks and counters. The zero checks avoid dividing by zero.
                    float spriteWidth = Renderer.sprite.bounds.size.x * Transform.localScale.x * 100;
                    if (Asset.DisplayType != ItemDisplayType.SR.ToString())
                    {
                        if (Asset.DisplayType != ItemDisplayType.DR.ToString())
                        {
                            if (ShelfParent.Category != ItemSubCategory.RACKS &&
                                ShelfParent.Category != ItemSubCategory.COUNTER)
                            {
                                if (ShelfParent.IndividualItemWidth != 0 && spriteWidth != 0)
                                {
                                    Transform.localScale *= ShelfParent.IndividualItemWidth / spriteWidth;
                                }
                            }
                        }
                    }
                }

                if (Renderer.sprite != null)
                {
                    Pivot = Renderer.sprite.pivot;
                    if (Asset.DisplayType != ItemDisplayType.SR.ToString())
                    {
                        if (Asset.DisplayType != ItemDisplayType.DR.ToString())
                        {
                            V3PivotFix = MWCell.PivotFromCenterToTopLeft(Renderer, Transform);
                        }
                    }

                    // Hack to handle COUNTERS, RACKS etc...
                    if (ShelfParent.Category == ItemSubCategory.RACKS)
                    {
                        V3PivotFix.x = 0f; // pivot broken, if it racks (height lies, so make x to 0f)
                    }

                    // Shelf Y is negated and the values are divided by PositionScale to convert
                    // shelf units to local units.
                    V3Container = new Vector3(ShelfParent.GoodsContainerX, -ShelfParent.GoodsContainerY, 0f)/MWGrid.PositionScale;

                    // Non-hanger, non-counter shelves place items at the container's bottom, one
                    // container height lower.
                    if (ShelfParent.IsHanger == false && ShelfParent.Category != ItemSubCategory.COUNTER)
                    {
                        V3Container.y -= ShelfParent.GoodsContainerHeight / MWGrid.PositionScale;
                    }

                    if (IsHangs)
                    {
                        // A hanging item is shifted to 25 minus half its scaled width and 20 down;
                        // other items get a reverse of twice the pivot fix height instead.
                        V3Offset = new Vector3(25f - Renderer.sprite.bounds.extents.x*Transform.localScale.x, -20)/MWGrid.PositionScale;
                    }
                    else
                    {
                        V3PivotReverse = new Vector3(0f, -(V3PivotFix.y*2), 0f);
                    }

                    // Index -1 means no slot offset; otherwise, e.g. index 2 with width 40, the
                    // item shifts 80 before scaling.
                    if (IndexInShelf == -1)
                    {
                        V3InShelf = Vector3.zero;
                    }
                    else
                    {
                        V3InShelf = new Vector3(ShelfParent.IndividualItemWidth * IndexInShelf, 0f, 0f)/MWGrid.PositionScale;
                    }

                    Transform.localPosition = V3PivotFix + V3Container + V3Offset + V3InShelf + V3PivotReverse;

                    // A register is moved by the container width less its own scaled width, and
                    // down by the container height.
                    if (Category == ItemSubCategory.REGISTER)
                    {
                        V3ContainerSize = new Vector3(ShelfParent.GoodsContainerWidth, -ShelfParent.GoodsContainerHeight, 0f)/MWGrid.PositionScale;
                        V3ContainerSize.x -= Renderer.sprite.bounds.size.x*Transform.localScale.x;
                        Transform.localPosition += V3ContainerSize;

                        // The sales UI is set up only when the store is neither a mall store nor a
                        // neighbor store.
                        if (!MWStore.Instance.IsMallStore && !MWStore.Instance.IsNeighborStore)
                        {
                            InitializeRegisterSales();
                        }
                    }
                }
                // Leaves the loop after the first placement, so placement happens once per Render.
                break;
            }
            yield return null;
        }
    }

    private void InitializeRegisterSales()
    {
        if (MWRegisterSalesUI.instance == null)
        {
            MWRegisterSalesUI.Create(this);
        }
        else
        {
            MWRegisterSalesUI.Init(this);
        }
    }

    public Vector3 GetTooltipPosition()
    {
        // The tooltip sits 10 units right of the item and half the sprite's height above its
        // centre.
        return Transform.position + new Vector3(10f, Renderer.bounds.extents.y, 0f);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // The sound plays before the checks, so ignored clicks still make a sound.
        SoundManager.Instance.PlaySingle(SoundManager.Instance.StoreItemClickSound);

        if (MWHomeCameraDrag.Instance.DragHappened)
            return;

        if (!MWHomeEditUI.Instance.EditMode)
            return;

        if (Category == ItemSubCategory.REGISTER)
            return;

        // Clicking the selected item deselects it; clicking another item clears the old selection
        // first. The pulse starts only if the toggled flag ends up true.
        if (SelectedStoreItem == this)
        {
            MWGrid.DeselectStoreItem();
        }
        else
        {
            MWGrid.DeselectStoreItem();

            SelectedStoreItem = this;
            IsStoreItemSelected = !IsStoreItemSelected;
            
            if (IsStoreItemSelected)
            {
                _animationCoroutine = StartCoroutine(SpritePulseAnimation());
            }
        }
    }

    public static MWStoreItem SelectedStoreItem;
    public void  OnBeginDrag(PointerEventData eventData)
    {
        // Only the selected item starts an item drag: any existing draggable is destroyed and a
        // fresh one is spawned with this item as its source.
        if (SelectedStoreItem != null && SelectedStoreItem == this)
        {
            MWStockroomDraggableObject.DraggingSR = true;

            if (MWStockroomDraggableObject.DraggableObject != null)
            {
                GameObject.Destroy(MWStockroomDraggableObject.DraggableObject.gameObject);
            }

            MWStockroomDraggableObject.DraggableObject = MWStockroomDraggableObject.Spawn();
            MWStockroomDraggableObject.DraggableObject.DragSource = StockroomDragSource.Store;
            MWStockroomDraggableObject.DraggableObject.SourceStockroomEntity = this;
            MWStockroomDraggableObject.DraggableObject.Init(Item);
            MWStockroomDraggableObject.DraggableObject.OnBeginDrag(eventData);
        } 
        else if (MWHomeCameraDrag.Instance != null)
        {
            MWHomeCameraDrag.Instance.OnBeginDrag(eventData);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (MWStockroomDraggableObject.DraggingSR
         && SelectedStoreItem != null
         && SelectedStoreItem == this)
        {
            if (MWStockroomDraggableObject.DraggableObject != null)
            {
                MWStockroomDraggableObject.DraggableObject.OnDrag(eventData);
            }
        }
        else if (MWHomeCameraDrag.Instance != null)
        {
            MWHomeCameraDrag.Instance.OnDrag(eventData);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (MWStockroomDraggableObject.DraggingSR
         && SelectedStoreItem != null
         && SelectedStoreItem == this)
        {
            if (MWStockroomDraggableObject.DraggableObject != null)
            {
                MWStockroomDraggableObject.DraggableObject.OnEndDrag(eventData);    
            }
        }

        // The camera receives the end of every drag, including item drags.
        if (MWHomeCameraDrag.Instance != null)
        {
            MWHomeCameraDrag.Instance.OnEndDrag(eventData);
        }
    }

    private System.Collections.IEnumerator SpritePulseAnimation()
    {
        var color = Renderer.color;

        while (IsStoreItemSelected)
        {
            // PingPong over 0.5 keeps the alpha between 0.5 and 1, with a full cycle every second;
            // the loop ends when the shared selection clears.
            color.a = Mathf.PingPong(Time.time, 0.5f) + 0.5f;
            Renderer.color = color;

            yield return null;
        }
    }

    public void RestoreColor()
    {
        if (_animationCoroutine != null)
        {
            StopCoroutine(_animationCoroutine);
        }

        // The pulse leaves its last alpha on the sprite, so white is set explicitly here.
        Renderer.color = Color.white;
    }

    public void DragReferencePlaced()
    {
        // Removes this item from the shelf it was initialised with.
        ShelfParent.RemoveItem(this);
    }
}
