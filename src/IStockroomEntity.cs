// SKELETON: the Home store issue completes it.
public interface IStockroomEntity
{
    void DragReferencePlaced();
}
