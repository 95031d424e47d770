// SKELETON: signatures from the callers; the Home store issue writes its behaviour.
using Ralleno.Common.Enums;
using Ralleno.Entities.Catalog;
using UnityEngine;
using UnityEngine.Events;

public class MWShelf : MonoBehaviour, IStockroomEntity
{
    public class ShelfClickEvent : UnityEvent<bool> { }

    public static ShelfClickEvent OnShelfClick = new ShelfClickEvent();
    public static MWShelf SelectedShelf;
    public static bool IsShelfSelected;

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

    public bool ContainsGoods() { throw new System.NotImplementedException(); }
    public void ReturnShelf() { throw new System.NotImplementedException(); }
    public void SellShelf() { throw new System.NotImplementedException(); }
    public int GetFreeSpotIndex(int shelfSlot) { throw new System.NotImplementedException(); }
    public MWStoreItem SetItem(Item item, int index) { throw new System.NotImplementedException(); }
    public void RemoveItem(MWStoreItem item) { throw new System.NotImplementedException(); }
    public void PlaceHanger(int i) { throw new System.NotImplementedException(); }
    public void DragReferencePlaced() { throw new System.NotImplementedException(); }
}
