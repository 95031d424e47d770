// The Home scene (the player's own store: the grid, the avatar, the camera over the store, the default UI with the
// buttons to the other scenes, the edit UI with its lists) and its Resources prefabs.
using System.Linq;
using Ralleno.Managers;
using Ralleno.Scenes.Home;
using Ralleno.Scenes.Home.EditMode;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        [Scene("Home")]
        static void Home()
        {
            var camera = Camera().GetComponent<Camera>();
            var home = Build.Add<HomeStore>("Home");
            home.CameraMain = camera;

            var store = StoreWithCamera(camera);
            home.Store = store;

            var canvas = Build.Add<Canvas>("Canvas");
            var canvasRect = canvas.GetComponent<RectTransform>();
            canvasRect.sizeDelta = new Vector2(1920f, 1080f);
            home.CanvasMainRectTransform = canvasRect;

            var editUi = Build.Add<MWHomeEditUI>("HomeUI", canvas.transform);
            var actions = editUi.gameObject.AddComponent<MWStockroomActions>();

            // The default UI: edit mode, the other scenes, the floors.
            editUi.ObjectHomeDefaultUI = Build.Object("DefaultUI", editUi.transform);
            editUi.CGHomeDefaultUI = editUi.ObjectHomeDefaultUI.AddComponent<CanvasGroup>();
            var defaultUi = editUi.ObjectHomeDefaultUI.transform;
            Build.Button("ButtonEdit", defaultUi, "Edit", () => editUi.SetEditMode(true));
            foreach (var scene in new[] { TransitionManager.Scene.Closet, TransitionManager.Scene.Mall, TransitionManager.Scene.Collection,
                TransitionManager.Scene.MysteryBox, TransitionManager.Scene.WheelOfFashion, TransitionManager.Scene.Gifts, TransitionManager.Scene.Neighbors })
            {
                var button = Build.Button("Button" + scene, defaultUi, scene.ToString());
                button.gameObject.AddComponent<TransitionButton>().TargetScene = scene;
                if (scene == TransitionManager.Scene.Gifts) home.ButtonGiftsObject = button.gameObject;
                if (scene == TransitionManager.Scene.Neighbors) home.ButtonNeighborsObject = button.gameObject;
            }
            home.ButtonFloorObject = FloorButton(defaultUi).gameObject;

            // Shown in both modes (hidden while something is dragged): the settings.
            editUi.CGStaticUI = Build.Add<CanvasGroup>("StaticUI", editUi.transform);
            Build.Button("ButtonSettings", editUi.CGStaticUI.transform, "Settings", home.OnSettingsClick);
            Hud(editUi.CGStaticUI.transform);
            home.BlockRaycast = Build.Image("BlockRaycast", canvas.transform).gameObject;
            home.BlockRaycast.SetActive(false);
            home.SettingsPanel = Build.Object("SettingsPanel", canvas.transform);

            // The edit UI: leave, the selected piece's actions, the lists.
            editUi.ObjectHomeEditUI = Build.Object("EditUI", editUi.transform);
            editUi.CGHomeEditUI = editUi.ObjectHomeEditUI.AddComponent<CanvasGroup>();
            var edit = editUi.ObjectHomeEditUI.transform;
            Build.Button("ButtonDone", edit, "Done", () => editUi.SetEditMode(false));
            editUi.ButtonReturnItem = Build.Button("ButtonReturnItem", edit, "To stockroom", actions.RemoveFurniture);
            editUi.ButtonSellItem = Build.Button("ButtonSellItem", edit, "Sell", actions.SellFurniture);
            editUi.ButtonReturnStoreItem = Build.Button("ButtonReturnStoreItem", edit, "To inventory", actions.DeleteGoodFromFurniture);

            var view = Build.Add<MWHomeEditScrollViewUI>("EditLists", edit);
            view.transform.position = new Vector3(7.5f, 0f, 0f); // at the screen's right edge: a drag out of a list goes left
            view.CGCategories = Build.Add<CanvasGroup>("Categories", view.transform);
            Build.Button("ButtonStockroom", view.CGCategories.transform, "Stockroom", () => view.OnCategoryButtonClick((int)Ralleno.Common.Enums.HomeSceneCategory.STOCKROOM));
            Build.Button("ButtonFurniture", view.CGCategories.transform, "Furniture", () => view.OnCategoryButtonClick((int)Ralleno.Common.Enums.HomeSceneCategory.FURNITURE));
            Build.Button("ButtonDecorations", view.CGCategories.transform, "Decorations", () => view.OnCategoryButtonClick((int)Ralleno.Common.Enums.HomeSceneCategory.DECORATIONS));
            view.CGSubCategories = Build.Add<CanvasGroup>("SubCategories", view.transform);
            Build.Button("ButtonBack", view.CGSubCategories.transform, "Back", view.BackToCategories);
            view.ParentSubCategories = Build.Object("SubCategoryButtons", view.CGSubCategories.transform).GetComponent<RectTransform>();
            view.ButtonSubCategoryPrefab = Build.Button("ButtonSubCategory", view.transform).gameObject;
            view.ButtonSubCategoryPrefab.SetActive(false);
            view.CGItems = Build.Add<CanvasGroup>("Items", view.transform);
            view.ScrollRectItems = Build.Add<LoopVerticalScrollRect>("ItemList", view.CGItems.transform);
            view.ScrollRectItems.content = Build.Object("Content", view.ScrollRectItems.transform).GetComponent<RectTransform>();
            view.ScrollRectItems.prefabSource.prefabName = "Prefabs/Home/EditItem";
        }

        /// <summary>A store scene's world: the store (wallpaper and floor under StoreParent, the avatar at the counter), the grid
        /// over it, and the background that takes the camera's drags and taps.</summary>
        static MWStore StoreWithCamera(Camera camera)
        {
            // The store: wallpaper and floor under StoreParent, the avatar at the counter, the grid over them.
            var store = Build.Add<MWStore>("Store");
            store.StoreStruct = new StoreStruct();
            store.StoreParent = Build.Object("StoreParent", store.transform).transform;
            store.AvatarDressing = Avatar(store.transform);
            store.AvatarDressing.transform.position = new Vector3(3.5f, -1.2f, 0.5f);
            Build.Add<MWGrid>("Grid");

            // The background takes the camera's drags and taps; its collider bounds where the camera may go.
            var background = Build.Add<BoxCollider>("Background");
            background.size = new Vector3(24f, 14f, 1f);
            background.transform.position = new Vector3(0f, 0f, 10f);
            var cameraDrag = background.gameObject.AddComponent<MWHomeCameraDrag>();
            cameraDrag.MainCamera = camera;
            cameraDrag.TransformCamera = camera.transform;
            cameraDrag.BoundsCollider = background;
            cameraDrag.OrthoSizeMax = 7f;
            cameraDrag.OrthoSizeMin = 3f;
            return store;
        }

        /// <summary>The resource buttons, each opening the shop on its tab, with their sparkles; a free-tokens ad.</summary>
        static void Hud(Transform parent)
        {
            var hud = Build.Add<ResourceButtonsParticlesController>("Hud", parent);
            var shop = Ralleno.Common.InAppPurchase.Controller.Instance;
            hud.Particles = new[]
            {
                Build.Button("ButtonCredits", hud.transform, "Credits", shop.OpenDirectlyCredits),
                Build.Button("ButtonCoins", hud.transform, "Coins", shop.OpenDirectlyCoins),
                Build.Button("ButtonSpins", hud.transform, "Spins", shop.OpenDirectlySpins),
                Build.Button("ButtonTokens", hud.transform, "Tokens", shop.OpenDirectlyTokens)
            }.Select(button => button.gameObject.AddComponent<ParticleSystem>()).ToArray();
            hud.Interval = 2f;
            var freeTokens = Build.Button("ButtonFreeTokens", hud.transform, "Free tokens");
            UnityEditor.Events.UnityEventTools.AddPersistentListener(freeTokens.onClick, freeTokens.gameObject.AddComponent<global::Scenes.Common.FreeTokens>().OnClick);
        }

        static MWHomeFloorButton FloorButton(Transform parent)
        {
            var floors = Build.Fill(Build.Add<MWHomeFloorButton>("ButtonFloor", parent));
            floors.TextCurrectFloor.transform.SetParent(floors.CGIcon.transform, false);
            floors.VerticalLayout.transform.SetParent(floors.CGPanel.transform, false);
            floors.TransformRoof.SetParent(floors.CGRoof.transform, false);
            floors.ButtonsElevator = new Button[4];
            for (int i = 0; i < floors.ButtonsElevator.Length; i++)
                floors.ButtonsElevator[i] = Build.Button("ButtonFloor" + (i + 1), floors.VerticalLayout.transform, "");
            floors.CGPanel.alpha = 0f;
            floors.CGRoof.alpha = 0f;
            return floors;
        }

        /// <summary>A cell of the edit lists: the item's picture, name, tag (count or price), buy and restock buttons.</summary>
        [Prefab("Prefabs/Home/EditItem")]
        static GameObject EditItem()
        {
            var cell = Build.Add<Image>("EditItem").gameObject.AddComponent<Button>();
            var item = cell.gameObject.AddComponent<MWHomeEditScrollItemUI>();
            item.Button = cell;
            item.ObjPreview = Build.Object("Preview", cell.transform);
            item.ImagePreview = Build.Image("ImagePreview", item.ObjPreview.transform);
            item.ObjProgress = Build.Object("Progress", cell.transform);
            item.ImageProgress = Build.Image("ImageProgress", item.ObjProgress.transform);
            item.TextName = Build.Text("Name", cell.transform);
            item.ObjTag = Build.Object("Tag", cell.transform);
            item.TextTag = Build.Text("TextTag", item.ObjTag.transform);
            item.ObjTagCredits = Build.Image("IconCredits", item.ObjTag.transform, "Sprites/UI/Common/Icons/Credits").gameObject;
            item.ButtonBuy = Build.Button("ButtonBuy", cell.transform);
            item.ObjButtonBuy = item.ButtonBuy.gameObject;
            item.TextButtonBuyPrice = Build.Text("Price", item.ButtonBuy.transform);
            item.ObjButtonBuyCredits = Build.Image("IconCredits", item.ButtonBuy.transform, "Sprites/UI/Common/Icons/Credits").gameObject;
            item.ObjButtonRestock = Build.Button("ButtonRestock", cell.transform, "Restock").gameObject;
            var bar = Build.Fill(Build.Add<DeliveryBar>("DeliveryBar", cell.transform, false));
            item.DeliveryBarObj = bar.gameObject;
            return cell.gameObject;
        }

        /// <summary>What a drag of a stockroom, furniture or store piece carries under the finger.</summary>
        [Prefab("Prefabs/Home/StockroomDraggableObject")]
        static GameObject StockroomDraggableObject()
        {
            var draggable = Build.Add<MWStockroomDraggableObject>("StockroomDraggableObject");
            draggable.SpriteRenderer = draggable.gameObject.AddComponent<SpriteRenderer>();
            draggable.Transform = draggable.transform;
            draggable.GameObject = draggable.gameObject;
            draggable.WorldSizeOffset = Vector3.zero;
            return draggable.gameObject;
        }

        /// <summary>The badge over the register with the uncollected sales.</summary>
        [Prefab("Prefabs/Home/RegisterSales")]
        static GameObject RegisterSales()
        {
            var badge = Build.Add<Image>("RegisterSales");
            badge.gameObject.AddComponent<CanvasGroup>();
            var sales = badge.gameObject.AddComponent<MWRegisterSalesUI>();
            sales.Container = Build.Object("Container", badge.transform);
            sales.TextSales = Build.Text("TextSales", sales.Container.transform);
            return badge.gameObject;
        }
    }
}
