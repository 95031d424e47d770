using UnityEngine;

namespace Ralleno.Managers
{
    public static class Settings
    {
        /// <summary>
        /// The name of the platform the game runs on, as the server knows it.
        /// </summary>
        public static string RuntimePlatform
        {
            get { return Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer ? "iOS" : "Android"; }
        }
    }
}
