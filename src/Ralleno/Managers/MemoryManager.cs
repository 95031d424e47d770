using System;
using UnityEngine;

namespace Ralleno.Managers
{
    /// <summary>
    /// Frees the memory of the art no scene object uses any more.
    /// </summary>
    public class MemoryManager : MonoBehaviour
    {
        public static MemoryManager Instance { get; private set; }

        void Awake()
        {
            if (Instance != null && Instance != this)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        public void FreeMemory()
        {
            Resources.UnloadUnusedAssets();
            GC.Collect();
        }
    }
}
