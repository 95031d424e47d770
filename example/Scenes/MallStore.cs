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
            MWStoreUI.Instance.HairOrder = HairOrder(canvas, store.AvatarDressing);
            mall.NonVipBlocker = Build.Text("NonVipBlocker", canvas, "For VIP Club Members only").gameObject;
            mall.NonVipBlocker.SetActive(false);
        }

        /// <summary>A store the player visits (a mall's or a neighbour's): the store with its avatar, the grid, the camera over
        /// them, and the canvas with the list of items for sale and the Home button.</summary>
        static MWStore VisitedStore(out Transform canvas)
        {
            var camera = Camera().GetComponent<Camera>();
            var store = Build.Add<MWStore>("Store");
            store.StoreStruct = new StoreStruct();
            store.StoreParent = Build.Object("StoreParent", store.transform).transform;
            store.AvatarDressing = Avatar(store.transform);
            store.AvatarDressing.transform.position = new Vector3(3.5f, -1.2f, 0.5f);
            Build.Add<MWGrid>("Grid");

            var background = Build.Add<BoxCollider>("Background");
            background.size = new Vector3(24f, 14f, 1f);
            background.transform.position = new Vector3(0f, 0f, 10f);
            var cameraDrag = background.gameObject.AddComponent<MWHomeCameraDrag>();
            cameraDrag.MainCamera = camera;
            cameraDrag.TransformCamera = camera.transform;
            cameraDrag.BoundsCollider = background;
            cameraDrag.OrthoSizeMax = 7f;
            cameraDrag.OrthoSizeMin = 3f;

            canvas = Build.Add<Canvas>("Canvas").transform;
            MWStoreUI.Instance = Build.Add<MWStoreUI>("StoreUI", canvas);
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
            Build.Add<AvatarHairPreview>("HairPreview", order.transform).AvatarDefault = avatar.gameObject;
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
