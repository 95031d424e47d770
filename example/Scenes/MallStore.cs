// The MallStore scene (a mall's store, drawn by MWStore; the hair salon's order panel) and the hair version prefab.
using Ralleno.Scenes.Malls;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        [Scene("MallStore")]
        static void MallStore()
        {
            var mall = Build.Add<MallStore>("MallStore");
            var store = VisitedStore(out var canvas);
            store.IsMallStore = true;
            mall.Store = store;
            canvas.GetComponentInChildren<MWStoreUI>().HairOrder = HairOrder(canvas, store.AvatarDressing);
            mall.NonVipBlocker = Build.Text("NonVipBlocker", canvas, "For VIP Club Members only").gameObject;
            mall.NonVipBlocker.SetActive(false);
        }

        /// <summary>A store the player visits (a mall's or a neighbour's): the store's world as Home has it, and the canvas with
        /// the list of items for sale and the Home button.</summary>
        static MWStore VisitedStore(out Transform canvas)
        {
            var store = StoreWithCamera(Camera().GetComponent<Camera>());
            canvas = Build.Add<Canvas>("Canvas").transform;
            var ui = Build.Add<MWStoreUI>("StoreUI", canvas);
            ui.ItemsParent = Build.Add<VerticalLayoutGroup>("ItemsForSale", ui.transform).transform;
            ui.ItemPrefab = Build.Button("ItemForSale", ui.transform, "").gameObject;
            ui.ItemPrefab.SetActive(false);
            BackToHome(canvas);
            return store;
        }

        /// <summary>The hair order panel (hidden): versions, the preview avatar copied from the store's, price, Buy and Close.</summary>
        static Order HairOrder(Transform parent, AvatarDressingController avatar)
        {
            var blockRaycast = Build.Image("HairOrderBlockRaycast", parent).gameObject;
            var order = Build.Add<Order>("HairOrder", parent, false);
            order.BlockRaycast = blockRaycast;
            order.Title = Build.Text("Title", order.transform);
            order.VersionsContent = Build.Add<HorizontalLayoutGroup>("Versions", order.transform).gameObject;
            // Active from the start (its Start keeps where the preview avatar goes), beside the panel.
            Build.Add<AvatarHairPreview>("HairPreview", parent).AvatarDefault = avatar.gameObject;
            order.HairName = Build.Text("HairName", order.transform);
            order.Price = Build.Text("Price", order.transform);
            order.PriceIcon = Build.Image("PriceIcon", order.transform);
            order.BuyButton = Build.Button("ButtonBuy", order.transform, "Buy", order.OnBuy);
            order.CloseButton = Build.Button("ButtonClose", order.transform, "Close");
            blockRaycast.SetActive(false);
            return order;
        }

        [Prefab("Prefabs/Malls/HairVersion")]
        static GameObject HairVersion()
        {
            var button = Build.Button("HairVersion", null);
            var version = button.gameObject.AddComponent<HairVersion>();
            UnityEventTools.AddPersistentListener(button.onClick, version.OnClick);
            version.BorderImage = button.GetComponent<Image>();
            version.PreviewImage = Build.Image("Preview", version.transform);
            version.PreviewImage.gameObject.SetActive(false);
            version.OwnLabel = Build.Text("Own", version.transform, "Owned").gameObject;
            return version.gameObject;
        }
    }
}
