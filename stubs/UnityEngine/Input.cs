// Stand-in for UnityEngine.Input and UnityEngine.KeyCode (Unity is not here; see README).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Escape = 27,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52,
        Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, D = 100, F = 102, J = 106, K = 107, Home = 278
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(),
            up = new HashSet<KeyCode>(), releaseNext = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        /// <summary>
        /// Only names of the keys declared above are known, so "space" throws here, though Unity
        /// accepts it.
        /// </summary>
        public static bool GetKey(string name) { return GetKey(ParseKey(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(ParseKey(name)); }
        public static bool GetKeyUp(string name) { return GetKeyUp(ParseKey(name)); }

        /// <summary>
        /// Always empty in this stub; Unity returns the current touches on touch-screen devices.
        /// </summary>
        public static Touch[] touches { get { return new Touch[0]; } }

        // Unity's key names: "1" is Alpha1, letters and names in any case ("escape", "Home").
        internal static KeyCode ParseKey(string name)
        {
            if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
            KeyCode k;
            if (Enum.TryParse(name.Replace(" ", ""), true, out k) && Enum.IsDefined(typeof(KeyCode), k)) return k;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        internal static void Press(KeyCode key) { if (held.Add(key)) down.Add(key); }

        internal static void Release(KeyCode key) { if (held.Remove(key)) up.Add(key); }

        internal static void Tap(KeyCode key) { Press(key); releaseNext.Add(key); }

        // End of frame: this frame's down/up flags go; taps are released for the next frame.
        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            foreach (KeyCode k in releaseNext) Release(k);
            releaseNext.Clear();
        }

        internal static void Reset() { held.Clear(); down.Clear(); up.Clear(); releaseNext.Clear(); }
    }
}
