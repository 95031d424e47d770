// The items-for-sale list of a mall or neighbour store: one cell a item, named by its id, with its name; a hair
// item's cell opens the hair salon's order panel.
using System.Collections.Generic;
using Ralleno.Entities.Catalog;
using Ralleno.Scenes.Malls;
using UnityEngine;
using UnityEngine.UI;

public class MWStoreUI : MonoBehaviour
{
    public static MWStoreUI Instance;

    public Transform ItemsParent;
    public GameObject ItemPrefab;

    /// <summary>The hair salon's order panel (mall stores only).</summary>
    public Order HairOrder;

    private void Awake()
    {
        Instance = this;
    }

    public void FillItemsView(List<Item> items)
    {
        foreach (Transform child in ItemsParent)
        {
            Destroy(child.gameObject);
        }
        foreach (Item item in items)
        {
            GameObject cell = Instantiate(ItemPrefab, ItemsParent);
            cell.name = item.Id.ToString();
            cell.GetComponentInChildren<Text>(true).text = item.Name;
            cell.SetActive(true);
            if (item.HairVersionInfo.Count > 0)
            {
                cell.GetComponent<Button>().onClick.AddListener(() => OpenHairOrder(item));
            }
        }
    }

    /// <summary>Opens the order panel for a hair item on sale: its colour versions, the first one previewed.</summary>
    public void OpenHairOrder(Item item)
    {
        AvatarHairPreview.Instance.gameObject.SetActive(true);
        HairOrder.Item = item;
        HairOrder.OnOpen();
    }

    /// <summary>Hides the panel and, with it, the avatar that previews the hair.</summary>
    public void OnHairOrderClose()
    {
        HairOrder.gameObject.SetActive(false);
        AvatarHairPreview.Instance.gameObject.SetActive(false);
    }

    public void OnHairOrderSelectVersion(HairVersion version)
    {
        HairOrder.ActiveVersion(version);
    }
}
