// SKELETON: signatures from the callers; the Home store and Malls issues write its behaviour.
using System.Collections.Generic;
using Ralleno.Entities.Catalog;
using Ralleno.Scenes.Malls;
using UnityEngine;

public class MWStoreUI : MonoBehaviour
{
    public static MWStoreUI Instance;

    public void FillItemsView(List<Item> items) { throw new System.NotImplementedException(); }
    public void OnHairOrderClose() { throw new System.NotImplementedException(); }
    public void OnHairOrderSelectVersion(HairVersion version) { throw new System.NotImplementedException(); }
}
