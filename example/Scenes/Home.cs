// The Home scene (the player's own store: the grid, the avatar, the camera over the store, the default UI with the
// buttons to the other scenes, the edit UI with its lists, the settings panel, the first-run tutorial's overlays) and its
// Resources prefabs.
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
        /// <summary>
        /// Builds the Home scene. A HomeStore named "Home" collects references to the camera, the
        /// store, the canvas rect, the buttons it needs, the raycast blocker and the settings
        /// panel. The UI under HomeUI is split into three CanvasGroups: the default UI, the static
        /// UI and the edit UI. The tutorial is added to the canvas last.
        /// </summary>
        [Scene("Home")]
        static void Home()
        {
            var camera = Camera().GetComponent<Camera>();
            var home = Build.Add<HomeStore>("Home");
            home.CameraMain = camera;

            // StoreWithCamera also builds the grid and the camera background. Only the store comes
            // back to be stored on home.
            var store = StoreWithCamera(camera);
            home.Store = store;

            var canvas = Build.Add<Canvas>("Canvas");
            var canvasRect = canvas.GetComponent<RectTransform>();
            // The canvas rect is sized to 1920 × 1080 before it is handed to HomeStore.
            canvasRect.sizeDelta = new Vector2(1920f, 1080f);
            home.CanvasMainRectTransform = canvasRect;

            var editUi = Build.Add<MWHomeEditUI>("HomeUI", canvas.transform);
            // The stockroom actions sit on the same object as the edit UI. Their methods are wired
            // to the edit buttons below.
            var actions = editUi.gameObject.AddComponent<MWStockroomActions>();

            // The default UI: edit mode, the other scenes, the floors.
            editUi.ObjectHomeDefaultUI = Build.Object("DefaultUI", editUi.transform);
            editUi.CGHomeDefaultUI = editUi.ObjectHomeDefaultUI.AddComponent<CanvasGroup>();
            var defaultUi = editUi.ObjectHomeDefaultUI.transform;
            // Edit and Done call SetEditMode with true and false. This pair is the only way this
            // builder switches modes.
            Build.Button("ButtonEdit", defaultUi, "Edit", () => editUi.SetEditMode(true));
            // Seven scene buttons are built, each named "Button" plus the scene (for example
            // "ButtonGifts") and labelled with the scene's name. Only the Gifts and Neighbors
            // buttons are stored on home. The rest are reached only through their
            // TransitionButton.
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
            // The blocker is a direct child of the canvas and starts inactive. The settings panel
            // is built after it, also under the canvas.
            home.BlockRaycast = Build.Image("BlockRaycast", canvas.transform).gameObject;
            home.BlockRaycast.SetActive(false);
            home.SettingsPanel = SettingsPanel(canvas.transform);

            // The edit UI: leave, the selected piece's actions, the lists.
            editUi.ObjectHomeEditUI = Build.Object("EditUI", editUi.transform);
            editUi.CGHomeEditUI = editUi.ObjectHomeEditUI.AddComponent<CanvasGroup>();
            var edit = editUi.ObjectHomeEditUI.transform;
            Build.Button("ButtonDone", edit, "Done", () => editUi.SetEditMode(false));
            // The three piece actions come from MWStockroomActions. Their buttons are kept on the
            // edit UI, apart from Done.
            editUi.ButtonReturnItem = Build.Button("ButtonReturnItem", edit, "To stockroom", actions.RemoveFurniture);
            editUi.ButtonSellItem = Build.Button("ButtonSellItem", edit, "Sell", actions.SellFurniture);
            editUi.ButtonReturnStoreItem = Build.Button("ButtonReturnStoreItem", edit, "To inventory", actions.DeleteGoodFromFurniture);

            var view = Build.Add<MWHomeEditScrollViewUI>("EditLists", edit);
            view.transform.position = new Vector3(7.5f, 0f, 0f); // at the screen's right edge: a drag out of a list goes left
            view.CGCategories = Build.Add<CanvasGroup>("Categories", view.transform);
            // Each category button passes its HomeSceneCategory value cast to int.
            Build.Button("ButtonStockroom", view.CGCategories.transform, "Stockroom", () => view.OnCategoryButtonClick((int)Ralleno.Common.Enums.HomeSceneCategory.STOCKROOM));
            Build.Button("ButtonFurniture", view.CGCategories.transform, "Furniture", () => view.OnCategoryButtonClick((int)Ralleno.Common.Enums.HomeSceneCategory.FURNITURE));
            Build.Button("ButtonDecorations", view.CGCategories.transform, "Decorations", () => view.OnCategoryButtonClick((int)Ralleno.Common.Enums.HomeSceneCategory.DECORATIONS));
            view.CGSubCategories = Build.Add<CanvasGroup>("SubCategories", view.transform);
            Build.Button("ButtonBack", view.CGSubCategories.transform, "Back", view.BackToCategories);
            view.ParentSubCategories = Build.Object("SubCategoryButtons", view.CGSubCategories.transform).GetComponent<RectTransform>();
            // The sub-category template is a button inside the scene, under the view, and is
            // deactivated at once. It is not a Resources prefab.
            view.ButtonSubCategoryPrefab = Build.Button("ButtonSubCategory", view.transform).gameObject;
            view.ButtonSubCategoryPrefab.SetActive(false);
            view.CGItems = Build.Add<CanvasGroup>("Items", view.transform);
            view.ScrollRectItems = Build.Add<LoopVerticalScrollRect>("ItemList", view.CGItems.transform);
            view.ScrollRectItems.content = Build.Object("Content", view.ScrollRectItems.transform).GetComponent<RectTransform>();
            // This prefab name must equal the Prefab attribute path on EditItem below.
            view.ScrollRectItems.prefabSource.prefabName = "Prefabs/Home/EditItem";

            HomeTutorial(canvas.transform);
        }

        /// <summary>The settings: the player's id and the versions, sound and music, the pages, log out, close.</summary>
        static GameObject SettingsPanel(Transform parent)
        {
            // global:: is needed because, inside the class Example.Scenes, the name Scenes
            // resolves to that class rather than to the Scenes.Common namespace.
            var settings = Build.Add<global::Scenes.Common.AppSettings>("SettingsPanel", parent, false);
            var panel = settings.transform;
            settings.UserIdText = Build.Text("UserId", panel);
            settings.BuildVersionText = Build.Text("BuildVersion", panel);
            settings.DatabaseVersionText = Build.Text("DatabaseVersion", panel);
            // Sound and Music get empty labels and are stored on the settings. Help, privacy,
            // terms and log out are only wired to their handlers.
            settings.SoundButton = Build.Button("SoundButton", panel, "", settings.OnSoundClick);
            settings.MusicButton = Build.Button("MusicButton", panel, "", settings.OnMusicClick);
            Build.Button("HelpButton", panel, "Help & Support", settings.OnHelpAndSupportClick);
            Build.Button("PrivacyButton", panel, "Privacy Policy", settings.OnPrivacyPolicyClick);
            Build.Button("TermsButton", panel, "Terms of Service", settings.OnTermsOfServiceClick);
            Build.Button("LogOutButton", panel, "Log out", settings.OnLogOutClick);
            // The close button is stored with no listener added here.
            settings.CloseButton = Build.Button("CloseButton", panel, "Close");
            return settings.gameObject;
        }

        /// <summary>The first-run tutorial's overlays: each a shade, a bubble with its text and, where the player moves on
        /// by a tap, its button (14 and 31 move on by themselves, at 25 and 29 the player drags).</summary>
        static void HomeTutorial(Transform parent)
        {
            // The local function Step captures tutorial and puts every step under it. Each step
            // gets a Shade, a Bubble with its Text nested inside, and, only when action is not
            // null, a button kept in Iteractable. A step such as 14 is built with no button, so
            // its Iteractable stays unset.
            var tutorial = Build.Add<Tutorial>("Tutorial", parent);
            GameObject Step(int number, string text, string action = null)
            {
                var step = Build.Add<TutorialStep>("Step" + number, tutorial.transform, false);
                step.Number = number;
                Build.Image("Shade", step.transform);
                Build.Text("Text", Build.Image("Bubble", step.transform).transform, text);
                if (action != null) step.Iteractable = Build.Button("Button", step.transform, action).gameObject;
                return step.gameObject;
            }
            // Steps 17 to 21 are built by the Collection scene, so this set has no field for them.
            tutorial.Step1 = Step(1, "Welcome to your store! First, let's get you dressed.", "Closet");
            tutorial.Step13 = Step(13, "Your clothes are on sale in your store: customers buy them.", "Next");
            tutorial.Step14 = Step(14, "Customers are shopping...");
            tutorial.Step15 = Step(15, "Your register holds the sales. Collect them!", "Collect");
            tutorial.Step16 = Step(16, "Let's order new clothes from a collection.", "Collections");
            tutorial.Step22 = Step(22, "Welcome back! Let's put your new clothes on sale.", "Edit");
            tutorial.Step23 = Step(23, "Your orders wait in the stockroom.", "Stockroom");
            tutorial.Step24 = Step(24, "The inventory holds the clothes you can sell.", "Inventory");
            tutorial.Step25 = Step(25, "Drag a good onto a shelf.");
            tutorial.Step26 = Step(26, "Well done! Now some furniture.", "Back");
            tutorial.Step27 = Step(27, "Furniture holds your goods.", "Furniture");
            tutorial.Step28 = Step(28, "Shelves hold bags and shoes.", "Shelves");
            tutorial.Step29 = Step(29, "Drag the desk into your store.");
            tutorial.Step30 = Step(30, "Buy it!", "Buy");
            tutorial.Step31 = Step(31, "Your store is ready!");
            tutorial.Step32 = Step(32, "Save your store: log in to keep playing.", "Done");
        }

        /// <summary>A store scene's world: the store (wallpaper and floor under StoreParent, the avatar at the counter), the grid
        /// over it, and the background that takes the camera's drags and taps.</summary>
        static MWStore StoreWithCamera(Camera camera)
        {
            // The store: wallpaper and floor under StoreParent, the avatar at the counter, the grid over them.
            var store = Build.Add<MWStore>("Store");
            // The store starts with a new, default StoreStruct.
            store.StoreStruct = new StoreStruct();
            store.StoreParent = Build.Object("StoreParent", store.transform).transform;
            store.AvatarDressing = Avatar(store.transform);
            // The avatar is placed at the counter, at (3.5, -1.2, 0.5).
            store.AvatarDressing.transform.position = new Vector3(3.5f, -1.2f, 0.5f);
            // The grid is a root object, not a child of the store.
            Build.Add<MWGrid>("Grid");

            // The background takes the camera's drags and taps; its collider bounds where the camera may go.
            var background = Build.Add<BoxCollider>("Background");
            // The 24 × 14 box centred at (0, 0, 10) spans x from -12 to 12 and y from -7 to 7. At
            // the maximum orthographic size of 7, the camera's view is 14 units tall, exactly the
            // box's height. At the minimum of 3, it is 6 units tall.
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
            // The shop instance is read once, while the scene is built. The four click handlers
            // are bound to that instance.
            var shop = Ralleno.Common.InAppPurchase.Controller.Instance;
            // The four resource buttons open the shop on their own tabs. A ParticleSystem is added
            // on each button's own object, and the resulting array of four goes into Particles,
            // played at an interval of 2.
            hud.Particles = new[]
            {
                Build.Button("ButtonCredits", hud.transform, "Credits", shop.OpenDirectlyCredits),
                Build.Button("ButtonCoins", hud.transform, "Coins", shop.OpenDirectlyCoins),
                Build.Button("ButtonSpins", hud.transform, "Spins", shop.OpenDirectlySpins),
                Build.Button("ButtonTokens", hud.transform, "Tokens", shop.OpenDirectlyTokens)
            }.Select(button => button.gameObject.AddComponent<ParticleSystem>()).ToArray();
            hud.Interval = 2f;
            var freeTokens = Build.Button("ButtonFreeTokens", hud.transform, "Free tokens");
            // The FreeTokens OnClick is added as a persistent listener, so it is serialized with
            // the scene.
            UnityEditor.Events.UnityEventTools.AddPersistentListener(freeTokens.onClick, freeTokens.gameObject.AddComponent<global::Scenes.Common.FreeTokens>().OnClick);
        }

        static MWHomeFloorButton FloorButton(Transform parent)
        {
            // The reparenting below needs TextCurrectFloor, VerticalLayout, TransformRoof, CGIcon,
            // CGPanel and CGRoof to be set when Build.Fill returns. Passing false keeps each
            // child's local transform.
            var floors = Build.Fill(Build.Add<MWHomeFloorButton>("ButtonFloor", parent));
            floors.TextCurrectFloor.transform.SetParent(floors.CGIcon.transform, false);
            floors.VerticalLayout.transform.SetParent(floors.CGPanel.transform, false);
            floors.TransformRoof.SetParent(floors.CGRoof.transform, false);
            floors.ButtonsElevator = new Button[4];
            // Four elevator buttons, ButtonFloor1 to ButtonFloor4, are built with empty labels
            // inside the vertical layout.
            for (int i = 0; i < floors.ButtonsElevator.Length; i++)
                floors.ButtonsElevator[i] = Build.Button("ButtonFloor" + (i + 1), floors.VerticalLayout.transform, "");
            // With alpha 0, the floor panel and the roof start invisible.
            floors.CGPanel.alpha = 0f;
            floors.CGRoof.alpha = 0f;
            return floors;
        }

        /// <summary>A cell of the edit lists: the item's picture, name, tag (count or price), buy and restock buttons.</summary>
        [Prefab("Prefabs/Home/EditItem")]
        static GameObject EditItem()
        {
            // The cell is an Image root with both a Button and the item component, and item.Button
            // points at that same button. The preview and progress each pair an object with an
            // image inside it. The tag holds a text and a credits icon. The buy button holds its
            // price and a credits icon, and ObjButtonBuy is its own GameObject.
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
            // The delivery bar is filled by Build.Fill. Only its GameObject is kept on the item.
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
            // The Transform and GameObject fields point back to the draggable's own transform and
            // object. WorldSizeOffset starts at zero.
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
            // The badge's CanvasGroup is added but not stored. The sales text lives inside
            // Container.
            var sales = badge.gameObject.AddComponent<MWRegisterSalesUI>();
            sales.Container = Build.Object("Container", badge.transform);
            sales.TextSales = Build.Text("TextSales", sales.Container.transform);
            return badge.gameObject;
        }
    }
}
