// Stands in for UnityEngine.Input (touches and the mouse position, fed by EngineHost.Touch / Drag), Touch,
// TouchPhase and Screen (1080 x 1920).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Ended }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class Input
    {
        // Each finger plays a script: one (position, phase) step per frame.
        static readonly List<Queue<(Vector2 pos, TouchPhase phase)>> s_fingers = new List<Queue<(Vector2, TouchPhase)>>();
        static Touch[] s_touches = new Touch[0];
        static Vector3 s_mouse;

        public static int touchCount => s_touches.Length;
        public static Touch GetTouch(int index) => s_touches[index];
        /// <summary>Where the last touch was (it stays there after the touch ends).</summary>
        public static Vector3 mousePosition => s_mouse;

        internal static void Add(IEnumerable<(Vector2, TouchPhase)> steps)
        {
            s_fingers.Add(new Queue<(Vector2, TouchPhase)>(steps));
        }

        // Start of a frame: each finger moves on by one step; fingers that ended last frame are gone.
        internal static void NextFrame()
        {
            var touches = new List<Touch>();
            foreach (var finger in s_fingers)
            {
                var (pos, phase) = finger.Dequeue();
                touches.Add(new Touch { position = pos, phase = phase });
                s_mouse = pos;
            }
            s_fingers.RemoveAll(finger => finger.Count == 0);
            s_touches = touches.ToArray();
        }

        internal static void Clear()
        {
            s_fingers.Clear();
            s_touches = new Touch[0];
            s_mouse = Vector3.zero;
        }
    }
}
