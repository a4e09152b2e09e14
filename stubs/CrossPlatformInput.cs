// Replacement for Unity Standard Assets' CrossPlatformInput, written from the game's calls: named
// virtual axes and buttons that on-screen controls set and scripts read.
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly HashSet<string> buttons = new HashSet<string>();

        public static float GetAxis(string name) => axes.GetValueOrDefault(name);
        public static void SetAxisPositive(string name) => axes[name] = 1;
        public static void SetAxisNegative(string name) => axes[name] = -1;
        public static void SetAxisZero(string name) => axes[name] = 0;

        public static bool GetButton(string name) => buttons.Contains(name);
        public static void SetButtonDown(string name) => buttons.Add(name);
        public static void SetButtonUp(string name) => buttons.Remove(name);
    }
}
