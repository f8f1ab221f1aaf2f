// Plain stand-in for the Unity engine (UnityEngine): Input, the mouse position, one-frame buttons and held axes that the example sets.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static Vector3 mouse;
        static readonly HashSet<string> down = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        // Screen point, bottom-left origin.
        public static Vector3 mousePosition
        {
            get { return mouse; }
        }

        public static bool GetButtonDown(string buttonName)
        {
            return down.Contains(buttonName);
        }

        public static float GetAxis(string axisName)
        {
            float value;
            return axes.TryGetValue(axisName, out value) ? value : 0f;
        }

        public static void SetMousePosition(float x, float y)
        {
            mouse = new Vector3(x, y, 0f);
        }

        // Down during the next frame only.
        public static void PressButton(string buttonName)
        {
            down.Add(buttonName);
        }

        // Held until changed; an axis stays within -1..1.
        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = Math.Max(-1f, Math.Min(1f, value));
        }

        // Called by the engine at the end of each frame.
        public static void EndFrame()
        {
            down.Clear();
        }
    }
}
