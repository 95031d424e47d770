using Ralleno.Entities.Catalog;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// A cell of the closet's recycled item list: the item it shows, its preview, name and badges. The list tells the
/// cell its index; the closet then fills it.
/// </summary>
public class ButtonClosetItem : MonoBehaviour
{
    public Item Item;
    public int ItemIndex;
    public Image ImagePreview;
    public GameObject Loader;
    public Text ItemName;
    public GameObject ImageVIPItem;
    public GameObject ImagePremiumItem;
    public UnityAction<GameObject> OnIndexChangedAction;

    private bool _isLoading;

    /// <summary>
    /// While loading, the loader shows and the previous item's preview is cleared.
    /// </summary>
    public bool IsLoading
    {
        get { return _isLoading; }
        set
        {
            _isLoading = value;
            Loader.SetActive(value);
            if (value)
            {
                ImagePreview.sprite = null;
            }
        }
    }

    public void SetSprite(Sprite sprite)
    {
        ImagePreview.sprite = sprite;
    }

    /// <summary>
    /// Sent by the list when the cell is given an index.
    /// </summary>
    public void ScrollCellIndex(int index)
    {
        ItemIndex = index;
        if (OnIndexChangedAction != null)
        {
            OnIndexChangedAction(gameObject);
        }
    }
}
