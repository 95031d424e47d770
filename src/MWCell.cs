/*
 * Each floor or shelf slot of the store grid places itself under MWGrid.Instance and marks grid
 * cells as occupied when a shelf is set on it. While a stockroom object is being dragged,
 * OnPointerEnter asks the grid to highlight a drop spot. It writes the result into static fields
 * shared by all cells, so the drop target comes from whichever cell the pointer entered last.
 * Goods record a target shelf and a grid position, while store items record a top-left grid
 * coordinate, which is -1 when the drop is not allowed.
 */
using Ralleno.Common.Enums;
using UnityEngine;
using UnityEngine.EventSystems;

public class MWCell : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    // =================================================================================
    // variables
    // =================================================================================
    [HideInInspector]
    public Transform Transform = null;

    [HideInInspector]
    public SpriteRenderer SRenderer = null;

    [HideInInspector]
    public BoxCollider Collider = null;

    [HideInInspector]
    public GameObject GameObject = null;

    /// <summary>
    /// Tile position in the grid, starts from the left top corner (0, 0)
    /// </summary>
    public int Row;
    public int Column;

    /// <summary>
    /// Set the cell type, can have up to 2 ceiss listed horisontaly
    /// </summary>
    public StoreCellType Type;

    // Occupyable cell component
    public MWShelf Shelf = null;

    // Occupation states
    public bool Occupied = false;

    /// <summary>
    /// The static offsets are added to every cell's local position by GetOffset.
    /// </summary>
    public static float FloorOffsetY = -0.14f;
    public static float CellOffset = 0.61f;

    /// <summary>
    /// DropAllowed and DropShelf are shared by all cells and set by the last pointer enter that
    /// handled a dragged object.
    /// </summary>
    public static bool DropAllowed = false;
    public static MWShelf DropShelf = null;

    /// <summary>
    /// GoodXPositionOnGrid and GoodYPositionOnGrid are the grid position recorded for the last good
    /// that matched a shelf.
    /// </summary>
    public static int GoodXPositionOnGrid = 0;
    public static int GoodYPositionOnGrid = 0;

    /// <summary>
    /// DropGridX and DropGridY are the top-left grid coordinate of the last store-item spot, or -1
    /// when none fits.
    /// </summary>
    public static int DropGridX = -1;
    public static int DropGridY = -1;

    // =================================================================================
    // functions
    // =================================================================================
    private void Awake()
    {
    }

    /// <summary>
    /// Set the cell on the specific row and column
    /// </summary>
    public void Init(int row, int column, StoreCellType type)
    {
        // Transform and GameObject must already be assigned, because Awake sets nothing.
        Row = row;
        Column = column;
        Type = type;

        // Set the cell on.. the cell..
        GameObject.layer = LayerMask.NameToLayer("Cell");

        // Parent the cell to grid and make sure the size is 100%
        Transform.SetParent(MWGrid.Instance.Transform);
        Transform.localScale = Vector3.one;

        // Position the cell in the grid
        Transform.position = GetPosition(row, column);
        // This offset is added in local space after the world position is set, so it depends on
        // the grid's scale.
        Transform.localPosition += GetOffset(Type);

        // Set a really beneficial name for the cell goes whatever the cell type is
        name = string.Format("[{0}, {1}] : {2}", row, column, type.ToString());
    }

    public static Vector3 GetPosition(int row, int column)
    {
        // Rows run downward: row 0 sits one CellHeight below the padding, so with CellHeight 10
        // and Padding.z 0 row 2 has y -30.
        return new Vector3(MWGrid.Instance.CellWidth * column + MWGrid.Padding.x, -MWGrid.Instance.CellHeight * (row + 1) + MWGrid.Padding.z, 1);
    }

    public static Vector3 GetOffset(StoreCellType type)
    {
        // A floor cell gets a y offset of 0.61 - 0.14 = 0.47, and any other type gets 0.61.
        return new Vector3(0, (type == StoreCellType.Floor ? FloorOffsetY : 0) + CellOffset, 0);
    }

    /// <summary>
    /// (Editor Helper) Change the visibility of the cell
    /// </summary>
    public void Visualize(bool state = true)
    {
        // A hidden cell also loses its collider, so it stops receiving pointer events.
        if (SRenderer != null) SRenderer.enabled = state;
        if (Collider != null) Collider.enabled = state;
    }

    /// <summary>
    /// (Editor Helper) Set a debug color for this cell
    /// </summary>
    public void SetColor(Color color)
    {
        if (SRenderer != null)
        {
            SRenderer.color = color;
        }
    }

    public void SetShelf(MWShelf shelf)
    {
        // Parent the shelf to cell
        Transform shelfTransform = shelf.GetComponent<Transform>();
        shelfTransform.SetParent(Transform);
        shelfTransform.localPosition = Vector3.zero;
        shelfTransform.localScale = Vector3.one;

        // Set a reference
        Shelf = shelf;

        // Counters do not mark grid cells as occupied.
        if (Shelf.Category != ItemSubCategory.COUNTER)
        {
            Occupy(true);
        }
    }

    /// <summary>
    /// Set the occupation state of the grid cells covered by the shelf
    /// </summary>
    public void Occupy(bool state)
    {
        if (Shelf == null)
        {
            return;
        }

        // Loop the cells and set the state
        for (int row = Row; row < Row + Shelf.GridSlotsHeight; row++)
        {
            for (int column = Column; column < Column + Shelf.GridSlotsWidth; column++)
            {
                // Slots that fall outside the grid are skipped.
                if (MWGrid.Instance.IsGeneralGridCoordinateValid(column, row))
                {
                    MWGrid.Instance.Grid[row, column].Occupied = state;
                }
            }
        }
    }

    public void RemoveShelf()
    {
        // The occupied flags are cleared, but Shelf still refers to the shelf.
        Occupy(false);
    }

    // Place the item onto the shelf
    public void SetItem()
    {
    }

    // Remove the item from the shelf
    public void RemoveItem()
    {
    }

    // =================================================================================
    // scene functions
    // =================================================================================
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.cyan;
        // Each cell is drawn in the scene view as a cyan sphere with radius 10.
        Gizmos.DrawSphere(Transform.position, 10f);
    }

    /// <summary>
    /// Calculate the pivot position based on sprite size and transform scale
    /// </summary>
    public static Vector3 PivotFromCenterToTopLeft(SpriteRenderer spriteRenderer, Transform spriteTransform)
    {
        // since the pivot is 0.5/0.5, so its gotta be from the center
        return new Vector3(spriteRenderer.sprite.bounds.extents.x * spriteTransform.localScale.x, -spriteRenderer.sprite.bounds.extents.y * spriteTransform.localScale.y);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (MWStockroomDraggableObject.DraggableObject != null)
        {
            switch (MWStockroomDraggableObject.DraggableObject.ItemType)
            {
                case ItemType.PlayerGoods:
                    {
                        // The grid returns the shelf at this cell that accepts the dragged good's
                        // category, or null if there is none.
                        MWShelf matchedShelf = MWGrid.Instance.TryHighlightStoreGood(Row, Column, MWStockroomDraggableObject.DraggableObject.Category);

                        if (matchedShelf != null)
                        {
                            var item = matchedShelf.Item;

                            // A drop target is recorded only for shelves whose item has a non-zero
                            // MaxGoods.
                            if (item.MaxGoods != 0)
                            {
                                DropAllowed = true;

                                DropShelf = matchedShelf;

                                GoodYPositionOnGrid = Row;
                                GoodXPositionOnGrid = Column + 1;
                            }
                        }
                        else
                        {
                            DropAllowed = false;
                            DropShelf = null;
                        }
                    }
                    break;
                case ItemType.StoreItem:

                    int itemRow = Row;

                    if (MWStockroomDraggableObject.DraggableObject.GridSlotsHeight >= 2)
                    {
                        // The item is centred on the pointer cell: with height 3 entered at row 5,
                        // the top row becomes 4.
                        itemRow -= Mathf.Abs(MWStockroomDraggableObject.DraggableObject.GridSlotsHeight / 2);
                    }

                    int itemColumn = Column;

                    if (MWStockroomDraggableObject.DraggableObject.GridSlotsWidth >= 2)
                    {
                        itemColumn -= Mathf.Abs(MWStockroomDraggableObject.DraggableObject.GridSlotsWidth / 2);
                    }

                    // The grid checks whether the whole footprint, starting at the shifted
                    // top-left coordinate, can take the item, and it highlights the spot.
                    if (MWGrid.Instance.TryHighlightStoreItem(itemRow, itemColumn, MWStockroomDraggableObject.DraggableObject.GridSlotsHeight,
                        MWStockroomDraggableObject.DraggableObject.GridSlotsWidth, MWStockroomDraggableObject.DraggableObject.Category))
                    {
                        DropAllowed = true;

                        DropGridX = itemColumn;
                        DropGridY = itemRow;
                    }
                    else
                    {
                        DropAllowed = false;

                        DropGridX = -1;
                        DropGridY = -1;
                    }
                    break;
            }
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (MWStockroomDraggableObject.DraggableObject != null)
        {
            switch (MWStockroomDraggableObject.DraggableObject.ItemType)
            {
                case ItemType.AvatarPart:
                    break;
                case ItemType.StoreItem:
                    break;
            }
        }
    }
}
