// Stand-in for the Unity engine: SceneManager loads the scenes that the host registered builders for.
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>The scene is built at the start of the next frame, as in Unity.</summary>
        public static void LoadScene(string sceneName) { Player.QueueScene(sceneName); }

        internal static void RaiseLoaded(string name)
        {
            var handlers = sceneLoaded;
            if (handlers == null) return;
            foreach (UnityAction<Scene, LoadSceneMode> h in handlers.GetInvocationList())
            {
                try { h(new Scene { name = name }, LoadSceneMode.Single); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        internal static void ClearHandlers() { sceneLoaded = null; }
    }
}
