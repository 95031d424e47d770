// The Mystery Box scene: the slots (a 3-column grid fitted to the screen), the boxes' controller, the collection strip,
// the controls the prizes fly to, the avatar; and the box prefab that the controller puts in each slot.
using Ralleno.Managers;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        [Scene("MysteryBox")]
        static void MysteryBox()
        {
            // The Camera component is taken here because the slots fitter needs it.
            var camera = Camera().GetComponent<Camera>();
            var canvas = Build.Add<Canvas>("Canvas");
            var main = canvas.gameObject.AddComponent<MBMain>();
            main.AvatarDressingController = Avatar(canvas.transform);

            // Two rows of three slots, where the grid lays them out.
            var slots = Build.Add<MBSlotsContainer>("Slots", canvas.transform);
            var grid = slots.gameObject.AddComponent<GridLayoutGroup>();
            // A fixed count of three columns lays the six slots out as two rows.
            grid.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
            grid.constraintCount = 3;
            slots.Slots = new System.Collections.Generic.List<GameObject>();
            for (int i = 0; i < 6; i++)
            {
                var slot = Build.Add<MBSlot>("Slot" + i, slots.transform);
                // Example: slot 0 gets x = (0 − 1) × 300 = −300 and y = 175; slot 4 gets x = 0 and
                // y = −175; slot 5 gets x = 300 and y = −175. The grid sets its children's
                // positions on its layout pass.
                slot.transform.localPosition = new Vector3((i % 3 - 1) * 300, i < 3 ? 175 : -175, 0);
                // The Slots list follows slot index order, so Slots[i] is Slot i.
                slots.Slots.Add(slot.gameObject);
            }
            var fitter = slots.gameObject.AddComponent<MBSlotsFitter>();
            fitter.SlotsContainer = (RectTransform)slots.transform;
            fitter.MainCamera = camera;
            fitter.Grid = grid;
            main.SlotsContainer = slots;

            // The boxes controller and MBMain share the same slots container.
            main.BoxesController = Build.Add<MBBoxesController>("Boxes", canvas.transform);
            main.BoxesController.SlotsContainer = slots;

            main.ItemsContainer = Build.Add<MBItemsContainer>("Collection", canvas.transform);
            main.ItemsContainer.LightsContainer = Build.Object("Lights", main.ItemsContainer.transform).transform;
            main.ItemsContainer.ImagesContainer = Build.Object("Images", main.ItemsContainer.transform).transform;
            // Each index i creates light_i and image_i under the two containers, so the lights and
            // the images pair up by position.
            for (int i = 0; i < MBConstants.COLLECTION_ITEMS_COUNT; i++)
            {
                Build.Image("light_" + i, main.ItemsContainer.LightsContainer);
                Build.Image("image_" + i, main.ItemsContainer.ImagesContainer);
            }
            main.CollectionNameText = Build.Text("CollectionName", main.ItemsContainer.transform);

            main.Controlls = Build.Object("Controlls", canvas.transform);
            Build.Button("ButtonHome", main.Controlls.transform, "Home").gameObject.AddComponent<TransitionButton>().TargetScene = TransitionManager.Scene.Home;
            // The closet and the two resource icons are plain images, placed at fixed local
            // positions.
            Build.Image("ButtonCloset", main.Controlls.transform).transform.localPosition = new Vector3(-800, -450, 0);
            Build.Image("ResourceCredits", main.Controlls.transform, "Sprites/UI/Common/Icons/Credits").transform.localPosition = new Vector3(500, 480, 0);
            Build.Image("ResourceCoins", main.Controlls.transform, "Sprites/UI/Common/Icons/Coins").transform.localPosition = new Vector3(750, 480, 0);
        }

        [Prefab("Prefabs/Mystery Box/MBBoxPrefab")]
        static GameObject MBBoxPrefab()
        {
            // Later siblings draw over earlier ones in a UI hierarchy, so Top covers Bottom, which
            // covers Reward, which covers Back.
            var box = Build.Add<MBBox>("MBBox");
            box.Back = Build.Image("Back", box.transform).gameObject;
            var reward = Build.Add<MBReward>("Reward", box.transform);
            reward.Image = reward.gameObject.AddComponent<Image>();
            box.Reward = reward.gameObject;
            box.Bottom = Build.Image("Bottom", box.transform).gameObject;
            box.Top = Build.Image("Top", box.transform).gameObject;
            var button = box.gameObject.AddComponent<Button>();
            // Using Back as the target graphic applies the button's tint to the Back image.
            button.targetGraphic = box.Back.GetComponent<Image>();
            // A persistent listener is saved with the prefab, so each instance calls its own OnTap
            // when clicked.
            UnityEventTools.AddPersistentListener(button.onClick, box.OnTap);
            return box.gameObject;
        }
    }
}
