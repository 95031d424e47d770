// SKELETON (the hair order): OnHairOrderClose and OnHairOrderSelectVersion are the Malls issue's to write.
// The items-for-sale list of a mall or neighbour store: one cell a item, named by its id, with its name.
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
    public List<Item> Items;

    private void Awake()
    {
        Instance = this;
    }

    public void FillItemsView(List<Item> items)
    {
        Items = items;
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
        }
    }

    public void OnHairOrderClose() { throw new System.NotImplementedException(); }
    public void OnHairOrderSelectVersion(HairVersion version) { throw new System.NotImplementedException(); }
}
