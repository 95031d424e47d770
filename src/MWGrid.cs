// SKELETON: signatures from the callers; the Home store issue writes its behaviour.
using Ralleno.Common.Enums;
using Ralleno.Entities.Catalog;
using UnityEngine;

public class MWGrid : MonoBehaviour
{
    public static MWGrid Instance;
    public static Vector3 Padding;
    public static Vector3 GraphicsScale;
    public static float PositionScale;

    public Transform Transform;
    public float CellWidth;
    public float CellHeight;
    public int GridRows;
    public MWCell[,] Grid;

    public bool IsGeneralGridCoordinateValid(int x, int y) { throw new System.NotImplementedException(); }
    public MWShelf TryHighlightStoreGood(int row, int column, ItemSubCategory goodCategory) { throw new System.NotImplementedException(); }
    public bool TryHighlightStoreItem(int row, int column, int heightSlots, int widthSlots, ItemSubCategory category) { throw new System.NotImplementedException(); }
    public void SetShelf(int x, int y, MWShelf shelf, Item item, string identifier) { throw new System.NotImplementedException(); }
    public void Visualize(bool on, ItemSubCategory category) { throw new System.NotImplementedException(); }
    public static void DeselectStoreItem() { throw new System.NotImplementedException(); }
}
