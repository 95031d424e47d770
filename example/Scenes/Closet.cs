// The Closet scene (opened from Home): the dressed avatar and its preview copy, the category, sub-category and item
// panels, the makeup panel, the eye and hair colour wheels, the undress, save and snapshot buttons, the apply-makeup
// and purchase popups, a Home button, and the prefabs the scene instantiates.
using Ralleno.Managers;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        [Scene("Closet")]
        static void Closet()
        {
            Camera();
            Build.Add<HairColors>("HairColors");
            // The avatar is a root object, not under the canvas, and the preview holds its root as
            // AvatarDefault.
            var dressing = Avatar(null);
            var preview = Build.Add<AvatarPreview>("AvatarPreview");
            preview.AvatarDefault = dressing.gameObject;

            var canvas = Build.Add<Canvas>("Canvas");
            var canvasRect = (RectTransform)canvas.transform;
            // The canvas is 1920 × 1080, and its RectTransform is also handed to the items
            // expander.
            canvasRect.sizeDelta = new Vector2(1920, 1080);
            var home = Build.Button("HomeButton", canvas.transform, "Home");
            // TransitionButton on the Home button carries the Home target scene.
            home.gameObject.AddComponent<TransitionButton>().TargetScene = TransitionManager.Scene.Home;

            // The colour wheels start active (hidden by their group): their Start makes the buttons that dressing the eyes needs.
            var colorPicker = Build.Add<CanvasGroup>("ColorPicker", canvas.transform);
            colorPicker.alpha = 0;
            var eyes = Build.Add<UIEyesColorPicker>("EyesColorPicker", colorPicker.transform);
            // Each colour wheel is an Image with a UIColorPickerRotation, and the wheel's own
            // RectTransform is also the parent for that picker's buttons.
            eyes.PickerRotation = ColorWheel(eyes.transform);
            eyes.ButtonsParent = eyes.PickerRotation.RTransform;
            // The path matches the [Prefab] builder ClosetEyeColorButton below, as the hair path
            // matches ClosetHairColorButton.
            eyes.ButtonPrefab = Resources.Load<GameObject>("Prefabs/Closet/EyeColorButton");
            var hair = Build.Add<UIHairColorPicker>("HairColorPicker", colorPicker.transform);
            hair.PickerRotation = ColorWheel(hair.transform);
            hair.ButtonsParent = hair.PickerRotation.RTransform;
            hair.ButtonPrefab = Resources.Load<GameObject>("Prefabs/Closet/HairColorButton");

            var ui = Build.Add<ClosetUI>("Closet");
            // ClosetData sits on the same object as ClosetUI.
            ui.gameObject.AddComponent<ClosetData>();
            ui.ClosetCanvas = canvas;
            ui.AvatarDressing = dressing;
            ui.AvatarAnimations = dressing.AvatarAnimations;
            ui.EyesColorPicker = eyes.gameObject;
            ui.HairColorPicker = hair.gameObject;
            ui.CanvasGroupColorPicker = colorPicker;

            // Category buttons go into a vertical layout under the Categories group, which starts
            // visible while the sub-categories start faded out.
            ui.CanvasGroupCategories = Build.Add<CanvasGroup>("Categories", canvas.transform);
            ui.RTCategoriesParent = (RectTransform)Build.Add<VerticalLayoutGroup>("CategoryButtons", ui.CanvasGroupCategories.transform).transform;
            ui.ButtonCategoryPrefab = Resources.Load<GameObject>("Prefabs/Closet/ButtonCategory");
            ui.CanvasGroupSubCategories = Build.Add<CanvasGroup>("SubCategories", canvas.transform);
            ui.CanvasGroupSubCategories.alpha = 0;
            // Back is wired to ui.BackToCategories as a persistent listener; Host.Screen leaves it
            // out while its group's alpha is 0, yet Host.Find still finds it because it is active.
            Build.Button("BackButton", ui.CanvasGroupSubCategories.transform, "Back", ui.BackToCategories);
            ui.SubCategoryScrollRectAligner = Build.Add<UIScrollRectContentAligner>("SubCategoryButtons", ui.CanvasGroupSubCategories.transform);
            ui.RTSubcategoriesParent = (RectTransform)ui.SubCategoryScrollRectAligner.transform;
            ui.ButtonSubCategoryPrefab = Resources.Load<GameObject>("Prefabs/Closet/ButtonSubCategory");

            // The item grid: a recycled list of ButtonClosetItem cells, and the button that widens it.
            ui.CanvasGroupItems = Build.Add<CanvasGroup>("Items", canvas.transform);
            var expander = ui.CanvasGroupItems.gameObject.AddComponent<ClosetItemsExpander>();
            ui.ItemsExpander = expander;
            // The list is 388 × 900 and each one-column cell 388 × 300, so three cells fit in view
            // at once.
            var list = Build.Add<LoopVerticalScrollRect>("ItemsList", ui.CanvasGroupItems.transform);
            ((RectTransform)list.transform).sizeDelta = new Vector2(388, 900);
            ((RectTransform)list.transform).anchoredPosition = new Vector2(-420, 0);
            list.content = (RectTransform)Build.Add<GridLayoutGroup>("Content", list.transform).transform;
            var grid = list.content.GetComponent<GridLayoutGroup>();
            grid.cellSize = new Vector2(388, 300);
            grid.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
            grid.constraintCount = 1;
            // The list makes its cells from this path, which matches the ButtonClosetItem [Prefab]
            // builder below.
            list.prefabSource.prefabName = "Prefabs/Closet/ButtonClosetItem";
            ui.LoopScrollRect = list;
            expander.LoopScrollRect = list;
            // The expand button sits inside its own Expand object and calls
            // expander.OnButtonExpandItemsClicked.
            expander.ButtonExpand = (RectTransform)Build.Button("ButtonExpand", Build.Object("Expand", ui.CanvasGroupItems.transform).transform, ">", expander.OnButtonExpandItemsClicked).transform;
            expander.CanvasRectTransform = canvasRect;
            expander.ButtonHomeRectTransform = (RectTransform)home.transform;

            // Makeup: the bought looks above the locked ones, in a masked view.
            ui.CanvasGroupItemsMakeUp = Build.Add<CanvasGroup>("MakeupItems", canvas.transform);
            ui.CanvasGroupItemsMakeUp.alpha = 0;
            var makeup = ui.CanvasGroupItemsMakeUp.gameObject.AddComponent<ClosetMakeupUI>();
            // The RectMask2D on View clips both the purchased and the unavailable grid.
            var view = Build.Add<RectMask2D>("View", makeup.transform).transform;
            makeup.ParentPurchased = (RectTransform)Build.Add<GridLayoutGroup>("Purchased", view).transform;
            makeup.ParentUnavailable = (RectTransform)Build.Add<GridLayoutGroup>("Unavailable", view).transform;
            makeup.ButtonMakeupPrefab = Resources.Load<GameObject>("Prefabs/Closet/ButtonMakeupItem");

            ui.CanvasGroupButtonUndressAll = Build.Add<CanvasGroup>("UndressAll", canvas.transform);
            Build.Button("ButtonUndressAll", ui.CanvasGroupButtonUndressAll.transform, "Undress all", ui.OnButtonUndressClick);
            ui.CanvasGroupButtonUndressSelected = Build.Add<CanvasGroup>("UndressSelected", canvas.transform);
            Build.Button("ButtonUndressSelected", ui.CanvasGroupButtonUndressSelected.transform, "Undress", ui.OnButtonUndressSelectedClick);

            // Save and snapshot: their Animator's State drives the look.
            var buttons = Build.Add<ClosetButtons>("ClosetButtons", canvas.transform);
            // Save calls dressing.PostPlayerCloset; it also gets a CanvasGroup, and ClosetButton
            // adds the Animator.
            var save = Build.Button("ButtonSave", buttons.transform, "Save", dressing.PostPlayerCloset);
            save.gameObject.AddComponent<CanvasGroup>();
            buttons.ButtonSave = ClosetButton(save);
            var snapshot = Build.Button("ButtonSnapshot", buttons.transform, "Snapshot", ui.OnSnapShotClick);
            // Snapshot has two persistent listeners, run in the order added: OnSnapShotClick, then
            // ShowSnapshotAligner.
            UnityEventTools.AddPersistentListener(snapshot.onClick, ui.ShowSnapshotAligner);
            buttons.ButtonSnapshot = ClosetButton(snapshot);
            ui.ButtonSave = (RectTransform)save.transform;
            ui.ButtonSaveItemsOffPosition = new Vector2(0, -400);
            ui.ButtonSaveItemsOnPosition = new Vector2(-420, -500);
            // Save starts at its off position (0, -400); (-420, -500) is the on position kept in
            // ClosetUI.
            ui.ButtonSave.anchoredPosition = ui.ButtonSaveItemsOffPosition;
            expander.ButtonSave = save.gameObject;

            // The snapshot camera is a root object and starts inactive, as does the snapshot
            // canvas with its close button.
            ui.SnapshotCameraObject = Build.Add<Camera>("SnapshotCamera", null, false).gameObject;
            ui.SnapshotCanvasObject = Build.Object("SnapshotCanvas", canvas.transform, false);
            Build.Button("ButtonSnapshotClose", ui.SnapshotCanvasObject.transform, "Close", ui.HideSnapshotAligner);
            ui.CanvasGroupPopUpCreateDog = Build.Add<CanvasGroup>("PopUpCreateDog", canvas.transform);
            ui.CanvasGroupPopUpCreateDog.alpha = 0;

            // The popups: apply a bought makeup look; buy a locked look or hair colour.
            var apply = Build.Add<CLApplyMakeup>("ApplyMakeup", canvas.transform);
            apply.Background = Build.Image("Background", apply.transform).gameObject;
            // Both popup panels start inactive under one Background, so showing a panel needs both
            // it and the Background active.
            apply.PanelApplyMakeup = Build.Object("PanelApplyMakeup", apply.Background.transform, false);
            apply.TextMakeupName = Build.Text("TextMakeupName", apply.PanelApplyMakeup.transform);
            apply.ImageIcon = Build.Image("ImageIcon", apply.PanelApplyMakeup.transform);
            Build.Button("ButtonApply", apply.PanelApplyMakeup.transform, "Apply", apply.OnButtonApplyClick);
            Build.Button("ButtonClose", apply.PanelApplyMakeup.transform, "Close", apply.OnButtonCloseClick);
            apply.PanelError = Build.Object("PanelError", apply.Background.transform, false);
            apply.TextError = Build.Text("TextError", apply.PanelError.transform);
            // Two buttons here are named ButtonClose and the purchase popup adds a third, so a
            // path such as "PanelError/ButtonClose" picks the right one when several are active.
            Build.Button("ButtonClose", apply.PanelError.transform, "Close", apply.OnButtonCloseClick);
            // Background is switched off only after its children are built, so the whole popup is
            // hidden and Host.Find skips it until it is shown.
            apply.Background.SetActive(false);

            var purchase = Build.Add<CLPurchase>("Purchase", canvas.transform);
            purchase.Background = Build.Image("Background", purchase.transform).gameObject;
            purchase.PanelPurchase = Build.Object("PanelPurchase", purchase.Background.transform, false);
            purchase.TextName = Build.Text("TextName", purchase.PanelPurchase.transform);
            purchase.ImagePreview = Build.Image("ImagePreview", purchase.PanelPurchase.transform);
            purchase.TextPrice = Build.Text("TextPrice", purchase.PanelPurchase.transform);
            purchase.ImageCurrency = Build.Image("ImageCurrency", purchase.PanelPurchase.transform);
            Build.Button("ButtonBuy", purchase.PanelPurchase.transform, "Buy", purchase.OnButtonBuyClick);
            Build.Button("ButtonClose", purchase.PanelPurchase.transform, "Close", purchase.OnButtonCloseClick);
            // The purchase popup likewise starts hidden with its panel inactive.
            purchase.Background.SetActive(false);
        }

        static UIColorPickerRotation ColorWheel(Transform parent)
        {
            // The wheel's Image is added first and UIColorPickerRotation joins it on the same
            // object.
            var wheel = Build.Add<Image>("Wheel", parent).gameObject.AddComponent<UIColorPickerRotation>();
            wheel.RTransform = (RectTransform)wheel.transform;
            return wheel;
        }

        static ClosetButtonInfo ClosetButton(Button button)
        {
            // Each ClosetButtonInfo points at the button's own object and transform and at a new
            // Animator added to it.
            return new ClosetButtonInfo { RectTransform = (RectTransform)button.transform, GameObject = button.gameObject, Animator = button.gameObject.AddComponent<Animator>() };
        }

        [Prefab("Prefabs/Closet/ButtonCategory")]
        static GameObject ClosetCategoryButton()
        {
            // With no parent the prefab builders make root objects; the category and sub-category
            // buttons carry no label or listener.
            return Build.Button("ButtonCategory", null).gameObject;
        }

        [Prefab("Prefabs/Closet/ButtonSubCategory")]
        static GameObject ClosetSubCategoryButton()
        {
            return Build.Button("ButtonSubCategory", null).gameObject;
        }

        [Prefab("Prefabs/Closet/ButtonClosetItem")]
        static GameObject ClosetItemCell()
        {
            // The cell is a Button with a ButtonClosetItem beside it; its preview, loader, name
            // and VIP and premium marks are children.
            var cell = Build.Button("ButtonClosetItem", null).gameObject.AddComponent<ButtonClosetItem>();
            cell.ImagePreview = Build.Image("Preview", cell.transform);
            cell.Loader = Build.Image("Loader", cell.transform).gameObject;
            cell.ItemName = Build.Text("ItemName", cell.transform);
            cell.ImageVIPItem = Build.Image("VIP", cell.transform).gameObject;
            cell.ImagePremiumItem = Build.Image("Premium", cell.transform).gameObject;
            return cell.gameObject;
        }

        [Prefab("Prefabs/Closet/ButtonMakeupItem")]
        static GameObject ClosetMakeupButton()
        {
            var button = Build.Button("ButtonMakeupItem", null);
            var item = button.gameObject.AddComponent<ButtonMakeupItem>();
            // The click goes to item.OnClick as a persistent listener, and the button's own Image
            // serves as both TargetGraphic and Preview.
            UnityEventTools.AddPersistentListener(button.onClick, item.OnClick);
            item.TargetGraphic = button.image;
            item.Preview = button.image;
            item.ImagePreview = Build.Image("ImagePreview", item.transform);
            item.TextName = Build.Text("TextName", item.transform);
            item.LockObject = Build.Image("Lock", item.transform).gameObject;
            item.ObjectAmount = Build.Image("Amount", item.transform).gameObject;
            // TextAmount is a child of Amount, so hiding ObjectAmount hides the count too.
            item.TextAmount = Build.Text("TextAmount", item.ObjectAmount.transform);
            return item.gameObject;
        }

        [Prefab("Prefabs/Closet/EyeColorButton")]
        static GameObject ClosetEyeColorButton()
        {
            return Build.Button("EyeColorButton", null).gameObject;
        }

        [Prefab("Prefabs/Closet/HairColorButton")]
        static GameObject ClosetHairColorButton()
        {
            var button = Build.Button("HairColorButton", null);
            var item = button.gameObject.AddComponent<UIHairColorPickerButton>();
            item.GameObject = button.gameObject;
            item.Transform = button.transform;
            item.Image = button.image;
            item.Button = button;
            // The lock is a child Image, and LockObject and LockTransform both refer to it.
            item.LockObject = Build.Image("Lock", item.transform).gameObject;
            item.LockTransform = item.LockObject.transform;
            return item.gameObject;
        }
    }
}
