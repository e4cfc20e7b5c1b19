// Stand-in for UnityEngine.Input: no keyboard, mouse or touch of its own. A key or mouse button that a test presses
// (a mouse button at the screen point given) goes down and up within the next frame: GetKey, GetKeyDown and GetKeyUp
// all report it until Engine.Step ends that frame. Every other key and button is up.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Space = 32,
        Escape = 27,
        A = 97, C = 99, D = 100, G = 103, H = 104, K = 107, L = 108, Q = 113, R = 114, W = 119,
        Keypad1 = 257, Keypad2 = 258,
        UpArrow = 273, RightArrow = 275, LeftArrow = 276,
        Mouse0 = 323, Mouse1 = 324,
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static Vector3 mouse;

        public static Vector3 mousePosition { get { return mouse; } }

        // Stand-in only: the key (or mouse button, as KeyCode.Mouse0 + button, at the screen point mouseAt) is
        // pressed and let go in the next frame.
        public static void Press(KeyCode key, Vector3 mouseAt = default(Vector3)) { pressed.Add(key); mouse = mouseAt; }

        internal static void EndFrame() { pressed.Clear(); }

        public static bool GetKey(KeyCode key) { return pressed.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return pressed.Contains(key); }
        public static bool GetMouseButton(int button) { return pressed.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return pressed.Contains(KeyCode.Mouse0 + button); }
        public static float GetAxis(string axisName) { return 0f; }
    }
}
