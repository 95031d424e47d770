// The Tool scene, a developer's scene that only the editor opens (`load Tool` once Login has opened the catalogue):
// its Start button downloads every catalogue item's bundles.
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        [Scene("Tool")]
        static void Tool()
        {
            Camera();
            var canvas = Build.Add<Canvas>("Canvas");
            var controller = canvas.gameObject.AddComponent<Ralleno.Scenes.Tool.Controller>();
            Build.Button("ButtonStart", canvas.transform, "Start", controller.OnStartClick);
        }
    }
}
