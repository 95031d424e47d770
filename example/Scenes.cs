// One builder per scene and per Resources prefab: the objects each scene's scripts need, with their fields set.
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        public const string First = "Login";

        public static void Register()
        {
            Player.RegisterScene("Login", () => { });
        }
    }
}
