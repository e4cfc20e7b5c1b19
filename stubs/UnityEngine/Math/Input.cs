// Stand-in for UnityEngine.Input: no keyboard, mouse or touch; every key and button is up.
using System;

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
    }

    public static class Input
    {
        public static Vector3 mousePosition { get { return Vector3.zero; } }

        public static bool GetKey(KeyCode key) { return false; }
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static float GetAxis(string axisName) { return 0f; }
    }
}
