// Stand-in for the Unity engine: Input, fed by the host (Player.Pointer) in place of touches; a gyroscope at rest.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// The host sets the internal mouse and touch fields. EndFrame then clears the button edges and
    /// drops ended or cancelled touches, leaving the rest stationary with no movement.
    /// </summary>
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode { Mouse0 = 323 }

    public sealed class Gyroscope
    {
        public bool enabled { get; set; }
        public Vector3 rotationRateUnbiased { get { return Vector3.zero; } }
    }

    public static class Input
    {
        static readonly Gyroscope _gyro = new Gyroscope();
        internal static Touch[] touchList = new Touch[0];
        internal static bool mouseHeld, mouseDown, mouseUp;

        public static Vector3 mousePosition { get; internal set; }
        public static bool touchSupported { get { return Application.isMobilePlatform; } }
        public static int touchCount { get { return touchList.Length; } }
        public static Touch[] touches { get { return touchList.ToArray(); } }
        public static Touch GetTouch(int index) { return touchList[index]; }
        public static Gyroscope gyro { get { return _gyro; } }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
        public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Mouse0 && mouseDown; }
        public static bool GetKeyUp(KeyCode key) { return key == KeyCode.Mouse0 && mouseUp; }

        internal static void EndFrame()
        {
            mouseDown = mouseUp = false;
            touchList = touchList.Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
                .Select(t => { t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero; return t; }).ToArray();
        }
    }
}
