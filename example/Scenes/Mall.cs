// The Mall scene (the list of malls on the Regular and VIP tabs) and its cell prefab.
using Ralleno.Managers;
using Ralleno.Scenes.Malls;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        [Scene("Mall")]
        static void Mall()
        {
            Camera();
            var canvas = Build.Add<Canvas>("Canvas").transform;
            // Controller resolves through this file's using directives to the malls controller.
            // The Neighbors and Shop files get different Controller types from their own usings.
            var controller = canvas.gameObject.AddComponent<Controller>();
            var tabs = Build.Object("Tabs", canvas).transform;
            var regularTab = Build.Add<MallsTabbarItem>("RegularTab", tabs);
            var vipTab = Build.Add<MallsTabbarItem>("VipTab", tabs);
            var regular = Build.Button("ButtonRegular", regularTab.transform, "Regular", controller.ShowStore);
            var vip = Build.Button("ButtonVip", vipTab.transform, "VIP", controller.ShowVipStore);
            // AddPersistentListener is an editor API that saves each listener into the scene.
            // Clicking Regular activates its own tab and deactivates the VIP tab; clicking VIP
            // does the reverse.
            UnityEventTools.AddPersistentListener(regular.onClick, regularTab.OnTabActive);
            UnityEventTools.AddPersistentListener(regular.onClick, vipTab.OnTabInactive);
            UnityEventTools.AddPersistentListener(vip.onClick, vipTab.OnTabActive);
            UnityEventTools.AddPersistentListener(vip.onClick, regularTab.OnTabInactive);
            controller.ButtonRegular = regular.gameObject;
            controller.ButtonVip = vip.gameObject;
            // Each tab gets its own list, and both lists use the same cell prefab.
            controller.ContentRegular = MallsList("ContentRegular", canvas);
            controller.ContentVip = MallsList("ContentVip", canvas);
            BackToHome(canvas);
        }

        static GameObject MallsList(string name, Transform parent)
        {
            var list = Build.Add<LoopVerticalScrollRect>(name, parent, false);
            ((RectTransform)list.transform).sizeDelta = new Vector2(1920, 880);
            list.content = (RectTransform)Build.Add<GridLayoutGroup>("Content", list.transform).transform;
            // This name must match the path in the Prefab attribute on MallsStoreItem; changing
            // one requires changing the other.
            list.prefabSource.prefabName = "Prefabs/Malls/MallsStoreItem";
            list.gameObject.AddComponent<MallsContent>();
            return list.gameObject;
        }

        /// <summary>The button that every scene of the social and mall screens has to go back to the player's store.</summary>
        static void BackToHome(Transform parent)
        {
            Build.Button("ButtonHome", parent, "Home").gameObject.AddComponent<TransitionButton>().TargetScene = TransitionManager.Scene.Home;
        }

        [Prefab("Prefabs/Malls/MallsStoreItem")]
        static GameObject MallsStoreItem()
        {
            // A null parent makes the item a root object, which the Prefab attribute's path refers
            // to.
            var item = Build.Button("MallsStoreItem", null).gameObject.AddComponent<MallsStoreItem>();
            item.gameObject.AddComponent<LayoutElement>();
            item._image = Build.Image("Preview", item.transform);
            item._progressImage = Build.Image("Progress", item.transform);
            // A Filled image draws only the part given by its fillAmount, which lets it show
            // progress.
            item._progressImage.type = Image.Type.Filled;
            item._text = Build.Text("Name", item.transform);
            item._labelImage = Build.Image("Label", item.transform);
            return item.gameObject;
        }
    }
}
