// Stand-in for the Unity engine's Input: key, mouse and scroll state that the host sets (Player.PressKey,
// SetKey, SetMousePosition) and that takes effect at the start of the next frame.
// No touch screen is attached, so there are no touches.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Ended = 3 }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        // What the host asked for, applied at the start of the next frame.
        internal static readonly HashSet<KeyCode> s_NextHeld = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> s_ReleaseAfterNextFrame = new HashSet<KeyCode>();
        internal static Vector3 s_NextMousePosition;
        internal static Vector2 s_NextScroll;

        static HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_Previous = new HashSet<KeyCode>();
        static Vector3 s_MousePosition, s_MouseDelta;
        static Vector2 s_Scroll;

        public static Vector3 mousePosition => s_MousePosition;
        public static Vector2 mouseScrollDelta => s_Scroll;
        public static bool anyKey => s_Held.Count > 0;
        public static bool anyKeyDown
        {
            get
            {
                foreach (var k in s_Held)
                    if (!s_Previous.Contains(k)) return true;
                return false;
            }
        }

        public static int touchCount => 0;
        public static Touch[] touches => new Touch[0];

        public static Touch GetTouch(int index)
        {
            throw new UnityException("Index out of bounds.");
        }

        public static bool GetKey(KeyCode key) => s_Held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_Held.Contains(key) && !s_Previous.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !s_Held.Contains(key) && s_Previous.Contains(key);

        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        // The engine's default axes, without smoothing.
        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Mouse X": return s_MouseDelta.x * 0.1f;
                case "Mouse Y": return s_MouseDelta.y * 0.1f;
                case "Mouse ScrollWheel": return s_Scroll.y * 0.1f;
                // Only the arrow keys and A/D or W/S feed these axes in this stub, and holding
                // both sides gives 0; the engine's default Horizontal and Vertical axes also read
                // joystick input.
                case "Horizontal": return Direction(KeyCode.RightArrow, KeyCode.D) - Direction(KeyCode.LeftArrow, KeyCode.A);
                case "Vertical": return Direction(KeyCode.UpArrow, KeyCode.W) - Direction(KeyCode.DownArrow, KeyCode.S);
                default: throw new System.ArgumentException("Input Axis " + axisName + " is not setup.");
            }
        }

        static float Direction(KeyCode a, KeyCode b) => GetKey(a) || GetKey(b) ? 1f : 0f;

        internal static void BeginFrame()
        {
            s_Previous = s_Held;
            s_Held = new HashSet<KeyCode>(s_NextHeld);
            foreach (var k in s_ReleaseAfterNextFrame)
                s_NextHeld.Remove(k);
            s_ReleaseAfterNextFrame.Clear();
            s_MouseDelta = s_NextMousePosition - s_MousePosition;
            s_MousePosition = s_NextMousePosition;
            s_Scroll = s_NextScroll;
            s_NextScroll = Vector2.zero;
        }

        internal static void Reset()
        {
            s_NextHeld.Clear();
            s_ReleaseAfterNextFrame.Clear();
            s_Held = new HashSet<KeyCode>();
            s_Previous = new HashSet<KeyCode>();
            s_NextMousePosition = s_MousePosition = s_MouseDelta = Vector3.zero;
            s_NextScroll = s_Scroll = Vector2.zero;
        }
    }
}
