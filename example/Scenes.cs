// One builder per scene and per Resources prefab: the objects each scene's scripts need, with their fields set.
// Each builder is a method of Scenes marked [Scene] or [Prefab]; Register hands them all to the engine.
using System;
using System.Reflection;
using UnityEngine;

namespace Example
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class SceneAttribute : Attribute
    {
        public SceneAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class PrefabAttribute : Attribute
    {
        public PrefabAttribute(string path) { Path = path; }
        public string Path { get; }
    }

    public static partial class Scenes
    {
        public const string First = "Login";

        public static void Register()
        {
            foreach (var method in typeof(Scenes).GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                var scene = method.GetCustomAttribute<SceneAttribute>();
                if (scene != null) Player.RegisterScene(scene.Name, (Action)Delegate.CreateDelegate(typeof(Action), method));
                foreach (var prefab in method.GetCustomAttributes<PrefabAttribute>())
                    Player.RegisterPrefab(prefab.Path, (Func<GameObject>)Delegate.CreateDelegate(typeof(Func<GameObject>), method));
            }
        }
    }
}
