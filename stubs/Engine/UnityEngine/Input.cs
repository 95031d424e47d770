// Stand-in for the Unity engine: Input, fed by the host (Player.Pointer) in place of touches; a gyroscope at rest.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325 }

    public sealed class Gyroscope
    {
        public bool enabled { get; set; }
        public Quaternion attitude { get { return Quaternion.identity; } }
        public Vector3 rotationRate { get { return Vector3.zero; } }
        public Vector3 rotationRateUnbiased { get { return Vector3.zero; } }
        public Vector3 gravity { get { return new Vector3(0f, 0f, -1f); } }
        public Vector3 userAcceleration { get { return Vector3.zero; } }
        public float updateInterval { get; set; }
    }

    public static class Input
    {
        static readonly Gyroscope _gyro = new Gyroscope();
        internal static Touch[] touchList = new Touch[0];
        internal static bool mouseHeld, mouseDown, mouseUp;

        public static Vector3 mousePosition { get; internal set; }
        public static bool touchSupported { get { return Application.isMobilePlatform; } }
        public static bool multiTouchEnabled { get; set; } = true;
        public static int touchCount { get { return touchList.Length; } }
        public static Touch[] touches { get { return touchList.ToArray(); } }
        public static Touch GetTouch(int index) { return touchList[index]; }
        public static Gyroscope gyro { get { return _gyro; } }
        public static Vector3 acceleration { get { return new Vector3(0f, 0f, -1f); } }
        public static bool anyKey { get { return mouseHeld; } }
        public static bool anyKeyDown { get { return mouseDown; } }

        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
        public static bool GetKey(KeyCode key) { return key == KeyCode.Mouse0 && mouseHeld; }
        public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Mouse0 && mouseDown; }
        public static bool GetKeyUp(KeyCode key) { return key == KeyCode.Mouse0 && mouseUp; }
        public static bool GetButtonDown(string name) { return false; }
        public static float GetAxis(string axisName) { return 0f; }

        internal static void EndFrame()
        {
            mouseDown = mouseUp = false;
            touchList = touchList.Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
                .Select(t => { t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero; return t; }).ToArray();
        }
    }
}
