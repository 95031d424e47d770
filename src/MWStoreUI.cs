// SKELETON: signatures from the callers; the Home store and Malls issues write its behaviour.
using System.Collections.Generic;
using Ralleno.Entities.Catalog;
using Ralleno.Scenes.Malls;
using UnityEngine;

public class MWStoreUI : MonoBehaviour
{
    public static MWStoreUI Instance;

    /// <summary>The hair salon's order panel (mall stores only).</summary>
    public Order HairOrder;

    public void FillItemsView(List<Item> items) { throw new System.NotImplementedException(); }

    /// <summary>Opens the order panel for a hair item on sale: its colour versions, the first one previewed.</summary>
    public void OpenHairOrder(Item item)
    {
        HairOrder.Item = item;
        HairOrder.OnOpen();
    }

    public void OnHairOrderClose()
    {
        HairOrder.gameObject.SetActive(false);
    }

    public void OnHairOrderSelectVersion(HairVersion version)
    {
        HairOrder.ActiveVersion(version);
    }
}
