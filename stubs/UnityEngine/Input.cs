// Stands in for UnityEngine.Input (touches and the mouse position, fed by EngineHost.Touch / Drag), Touch,
// TouchPhase and Screen (1080 x 1920).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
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
        sealed class Finger { public int id; public Queue<(Vector2 pos, TouchPhase phase)> steps; public Vector2 last; }

        static readonly List<Finger> s_fingers = new List<Finger>();
        static Touch[] s_touches = new Touch[0];
        static Vector3 s_mouse;

        public static int touchCount => s_touches.Length;
        public static Touch GetTouch(int index) => s_touches[index];
        /// <summary>Where the last touch was (it stays there after the touch ends).</summary>
        public static Vector3 mousePosition => s_mouse;

        internal static void Add(IEnumerable<(Vector2, TouchPhase)> steps)
        {
            int id = 0;
            while (s_fingers.Exists(f => f.id == id)) id++;
            s_fingers.Add(new Finger { id = id, steps = new Queue<(Vector2, TouchPhase)>(steps) });
        }

        // Start of a frame: each finger moves on by one step; fingers that ended last frame are gone.
        internal static void NextFrame()
        {
            var touches = new List<Touch>();
            foreach (Finger f in s_fingers)
            {
                var (pos, phase) = f.steps.Dequeue();
                touches.Add(new Touch { fingerId = f.id, position = pos, phase = phase, deltaPosition = phase == TouchPhase.Began ? Vector2.zero : pos - f.last });
                f.last = pos;
                s_mouse = pos;
            }
            s_fingers.RemoveAll(f => f.steps.Count == 0);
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
