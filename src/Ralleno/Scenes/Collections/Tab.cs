/*
 * Serializable holder for a tab's object, transform, button, image, and its active and inactive
 * icon sprites.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ralleno.Scenes.Collections
{
    [System.Serializable]
    public class Tab
    {
        public GameObject Obj;
        public Transform Transform;
        public Button Button;
        public Image Image;
        public Sprite ActiveIcon;
        public Sprite InactiveIcon;
    }
}
