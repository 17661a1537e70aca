// Stand-in for Unity's Input (UnityEngine): keys, mouse buttons and pointer position as the host presses them; no touches.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        internal static readonly bool[] mouseDown = new bool[3], mouseUp = new bool[3];
        internal static Vector3 mouse;

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return mouseDown[button]; }
        public static bool GetMouseButtonUp(int button) { return mouseUp[button]; }
        public static Vector3 mousePosition { get { return mouse; } }

        // The host drives the pointer as a mouse: there are no touches.
        public static int touchCount { get { return 0; } }
        public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
        public static bool multiTouchEnabled { get; set; } = true;

        // One-frame presses end with the frame.
        internal static void EndFrame()
        {
            keysDown.Clear(); keysUp.Clear();
            Array.Clear(mouseDown, 0, 3); Array.Clear(mouseUp, 0, 3);
        }
        internal static void Clear()
        {
            EndFrame();
            mouse = new Vector3(0, 0, 0);
            multiTouchEnabled = true;
        }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
    }
}
