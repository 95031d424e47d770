// SKELETON: signatures from the callers; the Closet issue writes its behaviour.
using Ralleno.Entities.Catalog;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ButtonClosetItem : MonoBehaviour
{
    public Item Item;
    public bool IsLoading;
    public int ItemIndex;
    public Text ItemName;
    public GameObject ImageVIPItem;
    public GameObject ImagePremiumItem;
    public UnityAction<GameObject> OnIndexChangedAction;

    public void SetSprite(Sprite sprite) { throw new System.NotImplementedException(); }
    public void ScrollCellIndex(int index) { throw new System.NotImplementedException(); }
}
