// Stand-in for Unity's Input: keys and buttons pressed from the console, down for one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<string> queued = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        /// <summary>Presses a key (KeyCode name) or a button (its name) for the next frame (not a Unity API).</summary>
        public static void Press(string name)
        {
            lock (queued) queued.Add(name);
        }

        /// <summary>Sets an axis's value until it is set again (not a Unity API).</summary>
        public static void SetAxis(string name, float value) { axes[name] = value; }

        internal static void NextFrame()
        {
            up.Clear();
            up.UnionWith(down);
            down.Clear();
            lock (queued)
            {
                down.UnionWith(queued);
                queued.Clear();
            }
        }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key.ToString()); }

        public static bool GetKeyUp(KeyCode key) { return up.Contains(key.ToString()); }

        public static bool GetKey(KeyCode key) { return down.Contains(key.ToString()); }

        public static bool GetButtonDown(string name) { return down.Contains(name); }

        public static bool GetButtonUp(string name) { return up.Contains(name); }

        /// <summary>An axis set from the console, or Unity's default axes: the arrow keys for Horizontal and Vertical.</summary>
        public static float GetAxisRaw(string name)
        {
            if (axes.TryGetValue(name, out float v)) return v;
            if (name == "Horizontal") return (GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) ? 1 : 0);
            if (name == "Vertical") return (GetKey(KeyCode.UpArrow) ? 1 : 0) - (GetKey(KeyCode.DownArrow) ? 1 : 0);
            return 0f;
        }

        public static Vector3 mousePosition { get { return Vector3.zero; } }
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Keypad0, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9, KeypadEnter,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        JoystickButton0, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
        JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11,
        Mouse0, Mouse1, Mouse2, Menu
    }
}
