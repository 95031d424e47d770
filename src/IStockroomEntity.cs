/// <summary>
/// The source of a stockroom drag, told when the dragged copy is placed.
/// </summary>
public interface IStockroomEntity
{
    void DragReferencePlaced();
}
