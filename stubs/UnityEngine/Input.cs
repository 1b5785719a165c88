// Stand-in for Unity's engine: input held this frame, as the example feeds it, and the other statics the scripts read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { LeftShift, Q, Tab }

    public static class Input
    {
        static Dictionary<string, float> held = new Dictionary<string, float>(), before = held;

        internal static void Next(Dictionary<string, float> now)
        {
            before = held;
            held = now;
        }

        public static float GetAxis(string axisName) => held.GetValueOrDefault(axisName);
        public static bool GetButton(string buttonName) => held.ContainsKey(buttonName);
        public static bool GetButtonDown(string buttonName) => held.ContainsKey(buttonName) && !before.ContainsKey(buttonName);
        public static bool GetKey(KeyCode key) => held.ContainsKey(key.ToString());
        public static bool GetMouseButton(int button) => held.ContainsKey("Mouse" + button);
        public static Vector2 mouseScrollDelta => new Vector2(0, GetAxis("Scroll"));
    }

    public enum CursorLockMode { Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed here; Unity reports the window's actual size.
        /// </summary>
        public const int width = 1920, height = 1080;
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 0.02 s here; Unity's value changes with each frame's length.
        /// </summary>
        public const float deltaTime = 0.02f;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }
}
