// The Login scene (the first), the persistent managers it creates, and the camera every scene has.
using Ralleno.Controllers;
using Ralleno.Managers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>The persistent managers and controllers; a scene that is loaded again makes duplicates that destroy themselves.</summary>
        static void Persistent()
        {
            // Unity UI only receives pointer and button input while an EventSystem exists in the
            // scene, so it is created before any button-bearing object below.
            Build.Add<EventSystem>("EventSystem");

            // The TransitionManager gets its own Canvas on the same GameObject, so the Blocker
            // image and the loading dots built as its children render as UI on that canvas.
            var transition = Build.Add<TransitionManager>("TransitionManager");
            transition.gameObject.AddComponent<Canvas>();
            transition.Blocker = Build.Image("Blocker", transition.transform).gameObject;
            transition.InputBlocker = Build.Object("InputBlocker", transition.transform, false);
            transition.LoadingAnimationObject = Build.Object("LoadingAnimation", transition.transform, false);
            // The global:: prefix is required: inside the class Example.Scenes, a bare
            // Scenes.Common would resolve to a member of this class rather than to the Scenes
            // namespace.
            var dots = transition.LoadingAnimationObject.AddComponent<global::Scenes.Common.LoadingDots>();
            // The array order is the dots' order, so LoadingDot1 is element 0.
            dots.Dots = new[] { Build.Image("LoadingDot1", dots.transform), Build.Image("LoadingDot2", dots.transform), Build.Image("LoadingDot3", dots.transform) };
            // The Blocker is hidden only after its reference has been stored; an inactive object
            // can still be reached through that field.
            transition.Blocker.SetActive(false);

            var sound = Build.Add<SoundManager>("SoundManager");
            // AddComponent is called twice on one GameObject, which yields two separate
            // AudioSources, so effects and music play through different sources.
            sound.EffectsSource = sound.gameObject.AddComponent<AudioSource>();
            sound.MusicSource = sound.gameObject.AddComponent<AudioSource>();
            sound.MusicSource.clip = new AudioClip { name = "Music" };
            // GetFields() with no flags returns public fields only. Every public field whose
            // declared type is exactly AudioClip gets a new clip named after that field, so an
            // added clip field is filled without changing this loop. Arrays of clips and fields of
            // other types are skipped.
            foreach (var field in typeof(SoundManager).GetFields())
                if (field.FieldType == typeof(AudioClip)) field.SetValue(sound, new AudioClip { name = field.Name });


            // Each of these gets its own GameObject, named after the component it holds.
            Build.Add<MemoryManager>("MemoryManager");
            Build.Add<UserController>("UserController");
            Build.Add<GameController>("GameController");
            Build.Add<MallController>("MallController");
            Build.Add<FriendController>("FriendController");
            Build.Add<NeighborController>("NeighborController");
            Build.Add<CatalogController>("CatalogController");
            Build.Add<CollectionController>("CollectionController");
            Build.Add<AssetBundleLoader>("AssetBundleLoader");
            Build.Add<StoreController>("StoreController");
            Build.Add<TextureLoader>("TextureLoader");

            // The ModalWindowManager sits on the ModalWindow canvas's GameObject, so the dialogue
            // and its children draw on that canvas.
            var modal = Build.Add<Canvas>("ModalWindow").gameObject.AddComponent<ModalWindowManager>();
            modal.BlockRaycast = Build.Image("BlockRaycast", modal.transform).gameObject;
            modal.DialogueObject = Build.Object("Dialogue", modal.transform);
            // Label, Question, Icon and both buttons are children of DialogueObject, so hiding
            // DialogueObject hides them all together.
            modal.Label = Build.Text("Label", modal.DialogueObject.transform);
            modal.Question = Build.Text("Question", modal.DialogueObject.transform);
            modal.Icon = Build.Image("Icon", modal.DialogueObject.transform);
            modal.CloseButton = Build.Button("CloseButton", modal.DialogueObject.transform, "Close");
            modal.ActionButton = Build.Button("ActionButton", modal.DialogueObject.transform);
            // The action button is built without a caption; its text is this separate child, which
            // the manager keeps as ActionButtonText.
            modal.ActionButtonText = Build.Text("Text", modal.ActionButton.transform);
            // The blocker and the dialogue are hidden last, after every child has been created
            // under them and stored.
            modal.BlockRaycast.SetActive(false);
            modal.DialogueObject.SetActive(false);

            // The shop popup is built here, so it is created together with the other persistent
            // objects.
            Shop();
        }

        /// <summary>
        /// Returns the GameObject, not the Camera; callers that need the component call
        /// GetComponent themselves. The MainCamera tag is what Camera.main looks up.
        /// </summary>
        static GameObject Camera()
        {
            var camera = Build.Add<Camera>("CAMERA_MAIN");
            camera.tag = "MainCamera";
            return camera.gameObject;
        }

        [Scene("Login")]
        static void Login()
        {
            // Among the scenes here, only Login calls Persistent; every other scene builds just
            // its camera and its own objects.
            Persistent();
            Camera();
            var canvas = Build.Add<Canvas>("Canvas");
            var controller = canvas.gameObject.AddComponent<Ralleno.Scenes.Login.Controller>();
            controller.VersionChecker = canvas.gameObject.AddComponent<VersionChecker>();

            // The three mode panels are siblings under one canvas, and the controller holds a
            // reference to each.
            controller.TransitionModePanel = Build.Object("TransitionModePanel", canvas.transform);
            Build.Text("Text", controller.TransitionModePanel.transform, "Welcome");

            controller.LoginModePanel = Build.Object("LoginModePanel", canvas.transform);
            controller.ButtonFacebookLogin = Build.Button("ButtonFacebookLogin", controller.LoginModePanel.transform, "Log in with Facebook", controller.LogInViaFacebook).gameObject;
            controller.ButtonPlayAsGuest = Build.Button("ButtonPlayAsGuest", controller.LoginModePanel.transform, "Play as Guest", controller.PlayAsGuest).gameObject;

            controller.LoadingModePanel = Build.Object("LoadingModePanel", canvas.transform, false);
            Build.Text("Text", controller.LoadingModePanel.transform, "Loading");
            // The TaskManager and its text are children of the loading panel, so they show and
            // hide along with it.
            var task = Build.Add<TaskManager>("TaskManager", controller.LoadingModePanel.transform);
            task.TaskText = Build.Text("TaskText", task.transform);
            var indicator = Build.Add<Ralleno.Scenes.Login.Indicator>("Indicator", controller.LoadingModePanel.transform);
            indicator.Dots = new[] { Build.Image("Dot1", indicator.transform), Build.Image("Dot2", indicator.transform), Build.Image("Dot3", indicator.transform) };
        }
    }
}
