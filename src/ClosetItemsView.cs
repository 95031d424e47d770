using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Data class that holds information of an item to paint
/// </summary>
public class ClosetItem
{
    public Sprite Preview;
	public Sprite Sprite;
    public ClosetItemType Type;
    public int TypeSecondary;
}

public class ClosetItemsView : MonoBehaviour
{
    public List<ClosetItem> ClosetItems;

    private void Awake()
    {
    }
}
