// SKELETON: signatures from the callers; the Closet issue writes its behaviour.
using Ralleno.Common.Enums;
using UnityEngine;

public class CLPurchase : MonoBehaviour
{
    public static CLPurchase Instance;

    public void BuyMakeUp(string name, int price, Currency currency, Sprite preview, string assetId, int version, ButtonMakeupItem source) { throw new System.NotImplementedException(); }
    public void BuyHairColor(string itemName, string colorName, int price, Currency currency, Sprite preview, string itemId, int version, UIHairColorPickerButton source) { throw new System.NotImplementedException(); }
}
