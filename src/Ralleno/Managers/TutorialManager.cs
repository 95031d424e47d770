using Ralleno.Common;
using Ralleno.Controllers;
using UnityEngine;

namespace Ralleno.Managers
{
    /// <summary>
    /// The player's step in the first-run tutorial, kept in PlayerPrefs so that it survives a restart. Until a step
    /// is saved on this device, the server's step of the player counts.
    /// </summary>
    public static class TutorialManager
    {
        /// <summary>
        /// The last step: pressing it ends the tutorial.
        /// </summary>
        public const int LastStep = 32;

        private static string Key
        {
            get { return "mw_tutorial_step_" + Auth.UserId; }
        }

        public static int Step
        {
            get
            {
                if (PlayerPrefs.HasKey(Key))
                {
                    return PlayerPrefs.GetInt(Key);
                }

                var user = UserController.Instance != null ? UserController.Instance.User : null;
                return user != null && user.Stats != null ? user.Stats.MobileTutorialStep : 0;
            }
            set
            {
                PlayerPrefs.SetInt(Key, value);
                PlayerPrefs.Save();
            }
        }
    }
}
