// The FashionShow scene (only the editor opens it: `load FashionShow`): the stage with its projectors and backdrop, the
// snapping carousel of buttons with their effects, the looping list of shows, and the canvas that queues popups. Also
// the list's cell and the popup prefabs.
using System.Collections.Generic;
using UnityEditor.Animations;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds the FashionShow scene. A camera sits under a GyroscopeCamera holder. A
        /// world-space stage has a draggable backdrop and animated projectors. The main canvas
        /// holds the shows list, the carousel, a drag overlay and the home button, and a separate
        /// canvas holds the popups manager.
        /// </summary>
        [Scene("FashionShow")]
        static void FashionShow()
        {
            // CameraHolder points at the holder's own transform. The camera is parented with
            // worldPositionStays false, so its local position is kept relative to the holder.
            var holder = Build.Add<GyroscopeCamera>("CameraHolder");
            holder.CameraHolder = holder.transform;
            var camera = Camera();
            camera.transform.SetParent(holder.transform, false);

            // The stage (world space): a backdrop dragged sideways that springs back, and the projectors.
            var stage = Build.Add<MWHorizontalMovement>("Stage");
            stage.Camera = camera.GetComponent<Camera>();
            // The drag borders run from -2 to 2 world units on x. The backdrop is the only entry
            // in Targets.
            stage.LeftBorderX = -2f;
            stage.RightBorderX = 2f;
            stage.Targets = new List<Transform> { Build.Add<SpriteRenderer>("Backdrop", stage.transform).transform };

            var projectors = Build.Add<ProjectorsController>("Projectors", stage.transform);
            // Three colours are set, but only azure (left) and blue (right) are given to the
            // projectors here. Purple is stored without being used in this builder.
            projectors.ColorPurple = new Color(0.6f, 0.2f, 0.8f);
            projectors.ColorBlue = new Color(0.2f, 0.4f, 1f);
            projectors.ColorAzure = new Color(0.4f, 0.9f, 1f);
            projectors.ColorSwitchSpeed = 2f;
            projectors.Projectors = new List<Projector>();
            // The loop runs twice, for left and then right. Each Projector record holds the side,
            // the transform and the renderer of the same sprite object, named "ProjectorLeft" or
            // "ProjectorRight".
            foreach (var side in new[] { ProjectorSide.Left, ProjectorSide.Right })
            {
                var light = Build.Add<SpriteRenderer>("Projector" + side, projectors.transform);
                light.color = side == ProjectorSide.Left ? projectors.ColorAzure : projectors.ColorBlue;
                projectors.Projectors.Add(new Projector { Side = side, Holder = light.transform, Renderer = light });
            }
            projectors.ProjectorsAnimator = projectors.gameObject.AddComponent<Animator>();
            // The animator controller is built with the editor API. Layer 0 gets two states, Idle
            // and Active, and each state's clip fires a single animation event.
            var controller = new AnimatorController();
            var idle = controller.layers[0].stateMachine.AddState("Idle");
            // Each clip's event calls its function by name at time 0. Animation events reach
            // methods on the Animator's own GameObject, where the ProjectorsController lives.
            idle.motion = Clip("ProjectorsOff", "OnProjectorsDeactivation");
            var active = controller.layers[0].stateMachine.AddState("Active");
            active.motion = Clip("ProjectorsOn", "OnProjectorsActivation");
            // Idle goes to Active when "IsActive" is true, and back when it is false. The
            // threshold 0 plays no part in If and IfNot conditions.
            idle.AddTransition(active).AddCondition(AnimatorConditionMode.If, 0, "IsActive");
            active.AddTransition(idle).AddCondition(AnimatorConditionMode.IfNot, 0, "IsActive");
            projectors.ProjectorsAnimator.runtimeAnimatorController = controller;

            var canvas = Build.Add<Canvas>("Canvas");
            var shows = canvas.gameObject.AddComponent<FashionShowController>();

            // The looping list of shows; its content goes back to the top when its cells change.
            var list = Build.Add<LoopVerticalScrollRect>("ShowsList", canvas.transform);
            ((RectTransform)list.transform).sizeDelta = new Vector2(1080, 1080);
            // The prefab name must equal the path in the Prefab attribute on FashionShowItem
            // below. If either changes alone, the list is pointed at a path no builder produces.
            list.content = (RectTransform)Build.Add<GridLayoutGroup>("Content", list.transform).transform;
            list.content.gameObject.AddComponent<UIScrollRectContentAligner>();
            list.prefabSource.prefabName = "Prefabs/FashionShow/FashionShowItem";
            list.gameObject.AddComponent<FashionShowList>();
            // The controller gets the list's GameObject, not the LoopVerticalScrollRect component.
            shows.fashionShowList = list.gameObject;

            // The carousel: the Fashion-Match button in the middle, each item with an effect of its own.
            var carousel = Build.Add<ScrollRectAdvanced>("Carousel", canvas.transform);
            // The carousel scrolls only horizontally. Unrestricted movement means its content is
            // not clamped at the edges. OnDragStart starts as a new, empty UnityEvent.
            carousel.vertical = false;
            carousel.movementType = ScrollRect.MovementType.Unrestricted;
            carousel.OnDragStart = new UnityEngine.Events.UnityEvent();
            carousel.content = (RectTransform)Build.Object("Content", carousel.transform).transform;
            // The projectors keep a reference to the carousel.
            projectors.ScrollRect = carousel;

            // The five items take slots -2 to 2, which CarouselItem turns into x = -600, -300, 0,
            // 300 and 600. Each item gets its own effect component. Here it is a "Halo" child that
            // rotates at speed 90.
            var rotation = Build.Add<ButtonElementRotation>("Halo", CarouselItem("ButtonRunway", carousel.content, -2, "Runway").transform);
            rotation.Speed = 90f;

            // The Shows item swaps between "On" and "Off" images at speed 5.
            var changer = CarouselItem("ButtonShows", carousel.content, -1, "Shows").gameObject.AddComponent<ButtonImageChanger>();
            changer.GraphicEnabled = Build.Image("On", changer.transform);
            changer.GraphicDisabled = Build.Image("Off", changer.transform);
            changer.Speed = 5f;

            var match = CarouselItem("ButtonFashionMatch", carousel.content, 0, "Fashion Match");
            var lights = match.gameObject.AddComponent<ButtonFashionMatchLightsCenter>();
            lights.Lights = new List<Image>();
            // The loop adds four images, Light1 to Light4. They cycle over a length of 1 with a
            // minimum alpha of 0.2.
            for (int i = 1; i <= 4; i++) lights.Lights.Add(Build.Image("Light" + i, match.transform));
            lights.CycleLength = 1f;
            lights.MinAlpha = 0.2f;
            var analytics = match.gameObject.AddComponent<MWAnalyticsCustomEvents>();
            analytics.EventName = "Fashion Match";
            analytics.EventData = new List<MWAnalyticsCustomEvents.MWAnalyticsEventData> { new MWAnalyticsCustomEvents.MWAnalyticsEventData { Key = "From", Value = "FashionShow" } };
            // AddPersistentListener writes the listener into the serialized onClick. Because of
            // that, the click still sends the "Fashion Match" event with From = FashionShow after
            // the scene is saved, which a runtime AddListener would not do.
            UnityEventTools.AddPersistentListener(match.onClick, analytics.SendCustomEvent);

            var particles = CarouselItem("ButtonCasting", carousel.content, 1, "Casting").gameObject.AddComponent<ButtonParticlesEnabler>();
            // The Casting item's sparkles are a ParticleSystem on a child object.
            particles.Particles = Build.Add<ParticleSystem>("Sparkles", particles.transform);

            var fader = Build.Add<ButtonElementFader>("Flash", CarouselItem("ButtonBackstage", carousel.content, 2, "Backstage").transform);
            // The Flash child gets a new Image, which becomes the fader's Graphic.
            fader.Graphic = fader.gameObject.AddComponent<Image>();

            // A drag on the stage area scrolls the carousel.
            Build.Image("StageOverlay", canvas.transform).gameObject.AddComponent<DragEventsPasser>().Target = carousel.gameObject;

            Build.Button("ButtonHome", canvas.transform, "Home").gameObject.AddComponent<TransitionButton>().TargetScene = Ralleno.Managers.TransitionManager.Scene.Home;
            Build.Text("EditorGuides", canvas.transform, "Safe area").gameObject.AddComponent<MWEditorOnly>();

            // The popups manager lives on its own root canvas, not under the main canvas.
            Build.Add<Canvas>("PopupCanvas").gameObject.AddComponent<PopupsManager>();
        }

        /// <summary>
        /// Adds an Image under the carousel content and puts a ButtonAdvaned on it, with that Image
        /// as its target graphic. The x position is slot × 300, so slot -1 gives -300. The label
        /// goes in a "Text" child. The button is returned so the caller can add its effect.
        /// </summary>
        static ButtonAdvaned CarouselItem(string name, Transform content, int slot, string label)
        {
            var item = Build.Add<Image>(name, content).gameObject.AddComponent<ButtonAdvaned>();
            item.targetGraphic = item.GetComponent<Image>();
            item.transform.localPosition = new Vector3(slot * 300, 0, 0);
            Build.Text("Text", item.transform, label);
            return item;
        }

        /// <summary>
        /// Builds a clip with no curves and a single event at time 0 that calls the given function.
        /// </summary>
        static AnimationClip Clip(string name, string function)
        {
            var clip = new AnimationClip { name = name };
            clip.AddEvent(new AnimationEvent { functionName = function, time = 0f });
            return clip;
        }

        [Prefab("Prefabs/FashionShow/FashionShowItem")]
        static GameObject FashionShowItem()
        {
            // The cell's own Image becomes cellBackground. Its LayoutElement keeps its default
            // values.
            var cell = Build.Add<FashionShowItem>("FashionShowItem");
            cell.gameObject.AddComponent<LayoutElement>();
            cell.cellBackground = cell.gameObject.AddComponent<Image>();
            cell.showImage = Build.Image("ShowImage", cell.transform);
            // A title wider than its 500-wide field scrolls to and fro.
            var marquee = Build.Add<ItemTextScrolling>("TitleField", cell.transform);
            // The field's rect is the marquee's own transform, fixed at 500 × 60.
            marquee.RectFitter = (RectTransform)marquee.transform;
            marquee.RectFitter.sizeDelta = new Vector2(500, 60);
            cell.titleText = Build.Text("Title", marquee.transform);
            cell.titleText.fontSize = 40;
            // With a horizontal PreferredSize fit, the title rect takes the text's own width
            // rather than the field's. That width is what RectText then carries.
            cell.titleText.gameObject.AddComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
            marquee.RectText = cell.titleText.rectTransform;
            return cell.gameObject;
        }

        [Prefab("Prefabs/Popup")]
        static GameObject Popup()
        {
            // The popup is an Image of 1200 × 1400 with a Scaler whose maxHeight is 0.9. The title
            // and body texts are not stored in fields. The close button is wired straight to
            // popup.Close.
            var popup = Build.Add<PopupBase>("Popup");
            popup.gameObject.AddComponent<Image>();
            ((RectTransform)popup.transform).sizeDelta = new Vector2(1200, 1400);
            popup.gameObject.AddComponent<PaperPlaneTools.Scaler>().maxHeight = 0.9f;
            Build.Text("TextTitle", popup.transform);
            Build.Text("TextBody", popup.transform);
            Build.Button("ButtonClose", popup.transform, "Close", popup.Close);
            return popup.gameObject;
        }
    }
}
