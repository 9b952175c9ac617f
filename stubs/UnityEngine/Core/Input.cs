// Stand-in for UnityEngine.Input (legacy Input Manager, Unity engine): keys, buttons, axes and joystick names answered from
// the state that the start (standard input) or a test feeds through UnityEngine.StandIn.InputFeed.
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Input
    {
        internal static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly List<(string name, bool press, bool once)> queue = new List<(string, bool, bool)>();
        internal static readonly HashSet<string> releaseNext = new HashSet<string>();
        internal static string[] joysticks = new string[0];

        internal static string K(KeyCode k) { return "key:" + k; }
        internal static string B(string b) { return "button:" + b; }

        public static bool GetKey(KeyCode key) { return held.Contains(K(key)); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(K(key)); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(K(key)); }
        public static bool GetButton(string buttonName) { return held.Contains(B(buttonName)); }
        public static bool GetButtonDown(string buttonName) { return down.Contains(B(buttonName)); }
        public static bool GetButtonUp(string buttonName) { return up.Contains(B(buttonName)); }
        public static string[] GetJoystickNames() { return (string[])joysticks.Clone(); }
        public static bool anyKey => held.Count > 0;
        public static bool anyKeyDown => down.Count > 0;

        public static float GetAxisRaw(string axisName)
        {
            // A fed analog value such as 0.3 comes back as 1 here; Unity's GetAxisRaw returns the
            // unsmoothed analog value of a joystick axis, not just its sign.
            float v = GetAxis(axisName);
            return v > 0 ? 1f : v < 0 ? -1f : 0f;
        }

        public static float GetAxis(string axisName)
        {
            // Keyboard axes jump straight to -1, 0 or 1 here, with no sensitivity or gravity
            // smoothing as in Unity. An axis name that is not set up gives 0 here, where Unity
            // throws an ArgumentException.
            if (axes.TryGetValue(axisName, out var v) && v != 0f) return v;
            // the default Input Manager's keyboard axes
            if (axisName == "Horizontal") return Dir(KeyCode.RightArrow, KeyCode.D) - Dir(KeyCode.LeftArrow, KeyCode.A);
            if (axisName == "Vertical") return Dir(KeyCode.UpArrow, KeyCode.W) - Dir(KeyCode.DownArrow, KeyCode.S);
            return 0f;
        }

        static float Dir(KeyCode a, KeyCode b) { return GetKey(a) || GetKey(b) ? 1f : 0f; }

        internal static void BeginFrame()
        {
            foreach (var n in releaseNext) if (held.Remove(n)) up.Add(n);
            releaseNext.Clear();
            foreach (var (name, press, once) in queue)
            {
                if (press)
                {
                    if (held.Add(name)) down.Add(name);
                    if (once) releaseNext.Add(name);
                }
                else if (held.Remove(name)) up.Add(name);
            }
            queue.Clear();
        }

        internal static void EndFrame() { down.Clear(); up.Clear(); }

        internal static void Clear()
        {
            held.Clear(); down.Clear(); up.Clear(); axes.Clear(); queue.Clear(); releaseNext.Clear();
            joysticks = new string[0];
        }
    }
}

namespace UnityEngine.StandIn
{
    // What the player's hands do: takes effect at the start of the next frame.
    public static class InputFeed
    {
        // Down on the next frame, up on the one after.
        public static void Press(KeyCode key) { Input.queue.Add((Input.K(key), true, true)); }
        public static void Hold(KeyCode key) { Input.queue.Add((Input.K(key), true, false)); }
        public static void Release(KeyCode key) { Input.queue.Add((Input.K(key), false, false)); }
        public static void HoldButton(string name) { Input.queue.Add((Input.B(name), true, false)); }
        public static void PressButton(string name) { Input.queue.Add((Input.B(name), true, true)); }
        public static void SetAxis(string name, float value) { Input.axes[name] = value; }
        public static void SetJoystickNames(params string[] names) { Input.joysticks = names ?? new string[0]; }

        // A line of the start's standard input: a key name presses it for one frame.
        public static bool PressByName(string keyName)
        {
            if (!System.Enum.TryParse(keyName.Trim(), true, out KeyCode k) || k == KeyCode.None) return false;
            Press(k);
            return true;
        }
    }
}
