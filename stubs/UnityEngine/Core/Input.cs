// Stand-in for the Unity engine (UnityEngine): touch, key and orientation input fed by the host.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public enum DeviceOrientation
    {
        Unknown,
        Portrait,
        PortraitUpsideDown,
        LandscapeLeft,
        LandscapeRight,
        FaceUp,
        FaceDown
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static HashSet<KeyCode> s_keys = new HashSet<KeyCode>();

        /// <summary>
        /// Setting this changes nothing here: touchCount and touches still report every host touch,
        /// while Unity reports at most one when it is false.
        /// </summary>
        public static bool multiTouchEnabled { get; set; } = true;
        public static int touchCount { get { return EngineHost.Touches.Count; } }
        public static Touch[] touches { get { return EngineHost.Touches.ToArray(); } }
        public static DeviceOrientation deviceOrientation { get { return EngineHost.Orientation; } }

        public static Touch GetTouch(int index)
        {
            return EngineHost.Touches[index];
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_keys.Contains(key);
        }

        // A key is held in the frame the host presses it (with the others pressed together).
        public static bool GetKey(KeyCode key)
        {
            return s_keys.Contains(key);
        }

        internal static void EndFrame()
        {
            EngineHost.Touches.Clear();
            s_keys.Clear();
            EngineHost.ClickedLabel = null;
            EngineHost.PointerOverUI = false;
        }
    }
}
