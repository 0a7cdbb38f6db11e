// Stand-in for Unity Standard Assets' CrossPlatformInputManager (UnityStandardAssets.CrossPlatformInput):
// virtual axes and buttons that the host's joystick sets.
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> buttons = new HashSet<string>();

        public static void SetAxis(string name, float value) => axes[name] = value;
        public static void SetButtonDown(string name) => buttons.Add(name);
        public static void SetButtonUp(string name) => buttons.Remove(name);
        public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0f;
        public static bool GetButton(string name) => buttons.Contains(name);

        public static void Reset()
        {
            axes.Clear();
            buttons.Clear();
        }
    }
}
