/*
 * The store's placement grid: it creates the MWCell objects (row 0 at the top, the last row is the counter's),
 * stands shelves on their cells, and answers the drag's questions: where a piece of furniture fits (its whole
 * footprint inside the grid, on free cells; the counter only on the counter row, the rest above it) and which
 * shelf takes a good (one with a free slot, hanging goods on hangers, the rest on shelves). The cells show only
 * while something is dragged.
 */
using Ralleno.Common.Enums;
using Ralleno.Entities.Catalog;
using UnityEngine;

public class MWGrid : MonoBehaviour
{
    public static MWGrid Instance;

    // Grid origin (x, z) in world units, the scale of store graphics, and the pixels of a catalogue size per unit.
    public static Vector3 Padding = new Vector3(-6f, 0f, 2f);
    public static Vector3 GraphicsScale = Vector3.one;
    public static float PositionScale = 100f;

    public Transform Transform;
    public float CellWidth = 0.5f;
    public float CellHeight = 0.5f;
    public int GridRows = 8;
    public int GridColumns = 24;
    public MWCell[,] Grid;

    public Color ColorFree = new Color(0f, 1f, 0f, 0.3f);
    public Color ColorTaken = new Color(1f, 0f, 0f, 0.3f);
    public Color ColorHighlight = new Color(1f, 1f, 0f, 0.5f);

    private void Awake()
    {
        Instance = this;
        Transform = transform;
        Grid = new MWCell[GridRows, GridColumns];

        for (int row = 0; row < GridRows; row++)
        {
            for (int column = 0; column < GridColumns; column++)
            {
                var go = new GameObject();
                var cell = go.AddComponent<MWCell>();
                cell.GameObject = go;
                cell.Transform = go.transform;
                cell.SRenderer = go.AddComponent<SpriteRenderer>();
                cell.Collider = go.AddComponent<BoxCollider>();
                cell.Collider.size = new Vector3(CellWidth, CellHeight, 0.1f);
                cell.Init(row, column, row == 0 ? StoreCellType.Ceiling : row == GridRows - 1 ? StoreCellType.Floor : StoreCellType.Wall);
                cell.Visualize(false);
                Grid[row, column] = cell;
            }
        }
    }

    public bool IsGeneralGridCoordinateValid(int x, int y)
    {
        return x >= 0 && x < GridColumns && y >= 0 && y < GridRows;
    }

    public MWShelf TryHighlightStoreGood(int row, int column, ItemSubCategory goodCategory)
    {
        PaintCells();
        bool hangs = (504 <= (int)goodCategory && (int)goodCategory <= 506) || (513 <= (int)goodCategory && (int)goodCategory <= 516)
            || goodCategory == ItemSubCategory.TATTOOS || goodCategory == ItemSubCategory.BACKACCESSORY;

        foreach (var cell in Grid)
        {
            MWShelf shelf = cell.Shelf;
            if (shelf == null || shelf.Cell != cell || shelf.MaxGoods == 0 || shelf.IsHanger != hangs)
                continue;
            if (!Covers(shelf, row, column))
                continue;
            if (shelf.GetFreeSpotIndex(column - cell.Column + 1) < 1)
                return null;

            Paint(cell.Row, cell.Column, shelf.GridSlotsHeight, shelf.GridSlotsWidth, ColorHighlight);
            return shelf;
        }
        return null;
    }

    /// <summary>Whether the cell at row, column lies in the shelf's footprint.</summary>
    static bool Covers(MWShelf shelf, int row, int column)
    {
        return row >= shelf.Cell.Row && row < shelf.Cell.Row + shelf.GridSlotsHeight
            && column >= shelf.Cell.Column && column < shelf.Cell.Column + shelf.GridSlotsWidth;
    }

    public bool TryHighlightStoreItem(int row, int column, int heightSlots, int widthSlots, ItemSubCategory category)
    {
        PaintCells();
        bool counter = category == ItemSubCategory.COUNTER;
        var moving = MWStockroomDraggableObject.DraggableObject.SourceStockroomEntity as MWShelf; // its own cells are free to it
        if (counter ? row + heightSlots - 1 != GridRows - 1 : row + heightSlots - 1 >= GridRows - 1)
            return false;

        for (int r = row; r < row + heightSlots; r++)
        {
            for (int c = column; c < column + widthSlots; c++)
            {
                if (!IsGeneralGridCoordinateValid(c, r) || (!counter && Grid[r, c].Occupied && !(moving != null && Covers(moving, r, c))))
                    return false;
            }
        }

        Paint(row, column, heightSlots, widthSlots, ColorHighlight);
        return true;
    }

    public void SetShelf(int x, int y, MWShelf shelf, Item item, string identifier)
    {
        shelf.Item = item;
        shelf.StoreIdentifier = identifier;
        shelf.Category = (ItemSubCategory)item.Category;
        shelf.GridSlotsWidth = item.GridSlotsWidth;
        shelf.GridSlotsHeight = item.GridSlotsHeight;
        shelf.MaxGoods = item.MaxGoods;
        shelf.IsHanger = item.GoodsOrientation == 1;
        shelf.GoodsContainerX = item.GoodsContainerX;
        shelf.GoodsContainerY = item.GoodsContainerY;
        shelf.GoodsContainerWidth = item.GoodsContainerWidth;
        shelf.GoodsContainerHeight = item.GoodsContainerHeight;
        shelf.IndividualItemWidth = item.MaxGoods > 0 ? item.GoodsContainerWidth / item.MaxGoods : 0;
        shelf.name = item.Name;

        MWCell cell = Grid[Mathf.Clamp(y, 0, GridRows - 1), Mathf.Clamp(x, 0, GridColumns - 1)];
        shelf.Cell = cell;
        cell.SetShelf(shelf);
        shelf.Render();
    }

    public void Visualize(bool on, ItemSubCategory category)
    {
        foreach (var cell in Grid)
        {
            cell.Visualize(on);
        }
        if (on)
        {
            PaintCells();
        }
    }

    public static void DeselectStoreItem()
    {
        if (MWStoreItem.SelectedStoreItem != null)
        {
            MWStoreItem.SelectedStoreItem.RestoreColor();
        }
        MWStoreItem.SelectedStoreItem = null;
        MWStoreItem.IsStoreItemSelected = false;

        if (MWShelf.SelectedShelf != null)
        {
            MWShelf.IsShelfSelected = false;
            MWShelf.SelectedShelf = null;
        }
    }

    private void PaintCells()
    {
        foreach (var cell in Grid)
        {
            cell.SetColor(cell.Occupied ? ColorTaken : ColorFree);
        }
    }

    private void Paint(int row, int column, int heightSlots, int widthSlots, Color color)
    {
        for (int r = row; r < row + heightSlots; r++)
        {
            for (int c = column; c < column + widthSlots; c++)
            {
                if (IsGeneralGridCoordinateValid(c, r))
                {
                    Grid[r, c].SetColor(color);
                }
            }
        }
    }
}
