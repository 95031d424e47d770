using UnityEngine;
using UnityEngine.UI;

namespace Ralleno.Managers
{
    /// <summary>
    /// Shows what the game is busy with on the Login scene's loading panel.
    /// </summary>
    public class TaskManager : MonoBehaviour
    {
        public Text TaskText;

        public static TaskManager Instance { get; private set; }

        void Awake()
        {
            if (Instance != null && Instance != this)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
        }

        public void Show(string taskText)
        {
            TaskText.text = taskText;
        }
    }
}
