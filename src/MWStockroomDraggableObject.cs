/*
 * Spawned from a prefab loaded from Resources, Init stores the item, copies its type and category
 * into static drag state, requests its sprite from an asset bundle and turns on grid
 * visualisation. During a drag, the pointer's screen position becomes a world position with an
 * offset. Update edge-scrolls the camera through MWHomeCameraDrag.ManualMove while the pointer is
 * near a screen border. OnEndDrag clears DraggingSR and checks MWCell: a rejected drop destroys
 * DraggableObject, and an accepted drop goes to MWStockroomActions, chosen by drag source, active
 * scroll category and item type.
 */
using Ralleno.Common.Enums;
using Ralleno.Entities.Catalog;
using Ralleno.Controllers;
using Ralleno.Managers;
using Ralleno.Scenes.Home;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

/// <summary>
/// A draggable object gets spawned on a stockroom item pick up or new stockroom good creation.
/// This class is responsible for setting everything so that player will be able to move store/stockroom entities.
/// </summary>
public class MWStockroomDraggableObject : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// Invoked with the new value on every assignment to DraggingSR, even when the value is
    /// unchanged.
    /// </summary>
    public static UnityEventBoolean OnDragginSR = new UnityEventBoolean();

    public static bool DraggingSR
    {
        get
        {
            return _draggingSR;
        }
        // true hides both edit canvas groups and disables the avatar's collider, and false
        // restores them; MWHomeEditUI.Instance and MWStore.Instance must exist.
        set
        {
            _draggingSR = value;
            MWHomeEditUI.Instance.SetCanvasGroupImmediateState(MWHomeEditUI.Instance.CGHomeEditUI, !value);
            MWHomeEditUI.Instance.SetCanvasGroupImmediateState(MWHomeEditUI.Instance.CGStaticUI, !value);
            MWStore.Instance.AvatarDressing.GetComponent<BoxCollider>().enabled = !value;

            if (OnDragginSR != null)
                OnDragginSR.Invoke(value);
        }
    }

    private static bool _draggingSR = false;

    /// <summary>
    /// Fraction of the screen treated as an edge zone on each side; on a 1000 px wide screen, x
    /// below 50 or above 950 triggers scrolling.
    /// </summary>
    public float MoveScreenThreshold = 0.05f;
    public float Speed = 200;

    public Vector2 ScreenSizeInPixels = Vector2.one;
    public Vector3 WorldSizeOffset = Vector3.one;
    public float ScreenX;

    /// <summary>
    /// item we are dragging, can be either shop item or stockroom good
    /// </summary>
    public Item Item;

    public ItemType ItemType;
    public ItemSubCategory Category;
    public StockroomDragSource DragSource;

    // store/stockroom entity we are dragging from, can be null
    public IStockroomEntity SourceStockroomEntity;


    public int GridSlotsWidth;
    public int GridSlotsHeight;

    public static MWHomeEditScrollItemUI DragScrollItemUI;
    /// <summary>
    /// Set by Init; OnEndDrag branches on this static value rather than the instance field.
    /// </summary>
    public static ItemType DragItemType;
    public static ItemSubCategory DragCategory;

    /// <summary>
    /// OnDestroy compares against this, and a rejected drop destroys whatever it refers to.
    /// </summary>
    public static MWStockroomDraggableObject DraggableObject;
    /// <summary>
    /// Last pointer position, which Update reads to decide edge scrolling.
    /// </summary>
    private Vector2 screenPosition;

    private static GameObject _prefab = null;

    public SpriteRenderer SpriteRenderer;
    public Transform Transform;
    public GameObject GameObject;

    /// <summary>
    /// Loaded from Resources on first use and then cached in the static field.
    /// </summary>
    public static GameObject Prefab
    {
        get
        {
            if (_prefab == null)
            {
                _prefab = Resources.Load<GameObject>("Prefabs/Home/StockroomDraggableObject");
            }

            return _prefab;
        }
    }

    /// <summary>
    /// Returns the component of a new instance; Init must be called afterwards to give it an item.
    /// </summary>
    public static MWStockroomDraggableObject Spawn()
    {
        GameObject draggable = Instantiate(Prefab);

        return draggable.GetComponent<MWStockroomDraggableObject>();
    }

    private void Start()
    {

    }

    private void Update()
    {
        Vector3 direction = Vector3.zero;

        // The x and y axes are tested separately, so a corner gives a diagonal direction such as
        // (-1, 1).
        if (screenPosition.x < Screen.width * MoveScreenThreshold)
        {
            direction.x = -1;
        }
        else if (screenPosition.x > Screen.width * (1 - MoveScreenThreshold))
        {
            direction.x = 1;
        }

        if (screenPosition.y < Screen.height * MoveScreenThreshold)
        {
            direction.y = -1;
        }
        else if (screenPosition.y > Screen.height * (1 - MoveScreenThreshold))
        {
            direction.y = 1;
        }

        if (direction.magnitude > 0)
        {
            MWHomeCameraDrag.Instance.ManualMove(direction, Speed);
            // The camera moved but the pointer did not, so the object is placed again at the mouse
            // position to stay under the pointer.
            SetPosition(Input.mousePosition);
        }
    }

    public void Init(Item item)
    {
        Item = item;
        ItemType = (ItemType)item.Type;
        Category = (ItemSubCategory)item.Category;

        // Grid size is copied only for store items; goods keep the values they already had.
        if (ItemType == ItemType.StoreItem)
        {
            GridSlotsWidth = item.GridSlotsWidth;
            GridSlotsHeight = item.GridSlotsHeight;
        }

        DragItemType = ItemType;
        DragCategory = Category;

        name = "Draggable: " + item.Id;

        // Prefers the SR display asset and falls back to ST; with neither, no download is
        // requested.
        Asset asset = item.Assets.FirstOrDefault(x => x.DisplayType == ItemDisplayType.SR.ToString());
        if (asset == null)
        {
            asset = item.Assets.FirstOrDefault(x => x.DisplayType == ItemDisplayType.ST.ToString());
        }
        if (asset != null)
        {
            AssetBundleType assetBundleType = AssetBundleType.Preview;
            // An ST asset maps to the Preview bundle and an SR asset maps to the Store bundle.
            if (asset.DisplayType == ItemDisplayType.ST.ToString())
            {
                assetBundleType = AssetBundleType.Preview;
            }
            else if (asset.DisplayType == ItemDisplayType.SR.ToString())
            {
                assetBundleType = AssetBundleType.Store;
            }

            string url = UrlManager.BuildAssetBundleUrl(item.Id, assetBundleType);
            var assets = new System.Collections.Generic.List<string> { asset.Id.ToString() };
            AssetBundleKeeper keeper = new AssetBundleKeeper(item.Id, url, 1, assets, OnAssetBundleDowloaded);
            // OnAssetBundleDowloaded runs when the download finishes.
            AssetBundleLoader.Instance.Download(keeper);
        }

        // Store items and player goods both show the grid filtered by category; other types show
        // no grid.
        switch (ItemType)
        {
            case ItemType.StoreItem:
                {
                    MWGrid.Instance.Visualize(true, Category);
                    break;
                }

            case ItemType.PlayerGoods:
                {
                    MWGrid.Instance.Visualize(true, Category);
                    break;
                }

        }
    }

    private void OnAssetBundleDowloaded(AssetBundleKeeper keeper)
    {
        string assetId = keeper.AssetsIds.FirstOrDefault();
        Sprite sprite = new Sprite();

        if (assetId != null)
        {
            // Stops when the downloaded bundle has no sprite under the requested id.
            if (!keeper.Assets.TryGetValue(assetId, out sprite))
            {
                return;
            }
        }

        if (sprite == null)
            return;

        // These checks stop the callback when the renderer or transform is gone before the
        // download completes.
        if (SpriteRenderer == null)
            return;

        SpriteRenderer.sprite = sprite;
        SpriteRenderer.sortingOrder = 4000;

        if (Transform == null)
            return;

        // Sets a uniform scale of 100/3, about 33.3, on each axis.
        Transform.localScale = Vector3.one * 100 / 3;

    }

    /// <summary>
    /// Stores the position for Update's edge test, then places the object.
    /// </summary>
    public void ApplyPositionDelta(Vector2 _screenPosition)
    {
        screenPosition = _screenPosition;

        SetPosition(screenPosition);
    }
    
    public void SetPosition(Vector2 _screenPosition)
    {
        // WorldSizeOffset is added in world units after conversion, and z is then forced to 1
        // whatever the camera depth.
        Vector3 position = Camera.main.ScreenToWorldPoint(_screenPosition);

        position += WorldSizeOffset;

        position.z = 1;

        if (Transform != null)
        {
            Transform.position = position;
        }
    }

    private void OnDestroy()
    {
        if (DraggableObject == this) // a draggable left by a cancelled purchase goes when the next drag starts
            MWGrid.Instance.Visualize(false, ItemSubCategory.NONE);
    }

    #region EventSystem
    public void OnBeginDrag(PointerEventData eventData)
    {
        SoundManager.Instance.PlaySingle(SoundManager.Instance.StoreStartDragSound);

        // At tutorial steps 24 and 28, all tutorial steps are hidden when the drag starts.
        if (UserController.Instance.Tutorial)
        {
            if (TutorialManager.Step == 24 || TutorialManager.Step == 28)
            {
                Tutorial.Instance.HideAllSteps();
            }
        }

        ApplyPositionDelta(eventData.position);
        screenPosition = eventData.position;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (eventData != null)
            ApplyPositionDelta(eventData.position);
        else
            Debug.Log("null event data on OnDrag action");
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        SoundManager.Instance.PlaySingle(SoundManager.Instance.StoreEndDragSound);

        if (UserController.Instance.Tutorial)
        {
            if (TutorialManager.Step == 24)
            {
                Tutorial.Instance.Step25.SetActive(true);
            }
            else if (TutorialManager.Step == 28)
            {
                Tutorial.Instance.Step29.SetActive(true);
            }
        }

        // Cleared before the drop check, so the UI and avatar collider come back whether or not
        // the drop is accepted.
        DraggingSR = false;

        // A rejected drop destroys the static DraggableObject and runs no action.
        if (MWCell.DropAllowed == false)
        {
            if (DraggableObject != null)
                Destroy(DraggableObject.gameObject);

            return;
        }

        switch (DragSource)
        {
            case StockroomDragSource.UI:

                switch (MWHomeEditScrollViewUI.Instance.ActiveCategory)
                {
                    case HomeSceneCategory.STOCKROOM:
                        {
                            switch (DragItemType)
                            {
                                case ItemType.StoreItem:
                                    // The row passed here is one less than MWCell.DropGridY, while
                                    // the buy and move paths pass it unchanged.
                                    MWStockroomActions.Instance.AddFurniture(Item, MWCell.DropGridX, MWCell.DropGridY - 1);
                                    break;

                                case ItemType.PlayerGoods:
                                    // The good's grid x becomes an offset from the shelf's first
                                    // column; x 7 on a shelf starting at column 5 gives 2.
                                    MWStockroomActions.Instance.AddGoodOnFurniture(
                                        Item,
                                        MWCell.DropShelf,
                                        MWCell.GoodXPositionOnGrid - MWCell.DropShelf.Cell.Column);
                                    break;
                            }
                            break;
                        }

                    case HomeSceneCategory.FURNITURE:
                        {
                            // Dragging from the furniture category buys the item at the drop cell.
                            MWStockroomActions.Instance.BuyFurniture(Item, MWCell.DropGridX, MWCell.DropGridY);
                            break;
                        }
                }

                break;

            case StockroomDragSource.Store:

                switch (DragItemType)
                {
                    case ItemType.StoreItem:
                        // Dragging from the store moves an existing entity, and
                        // SourceStockroomEntity identifies the one being moved.
                        MWStockroomActions.Instance.MoveFurniture(Item, MWCell.DropGridX, MWCell.DropGridY, SourceStockroomEntity);
                        break;

                    case ItemType.PlayerGoods:
                        MWStockroomActions.Instance.MoveGood(Item, MWCell.DropShelf, MWCell.GoodXPositionOnGrid - MWCell.DropShelf.Cell.Column);
                        break;
                }
                break;
        }
    }

    #endregion
}
