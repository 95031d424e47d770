/// <summary>
/// The kind of a ClosetItem (ClosetItemsView); nothing sets or reads it beyond the default.
/// </summary>
public enum ClosetItemType
{
}
