// SKELETON: the Closet issue completes it.
public enum ClosetItemType
{
    None
}
