// The host's side of the engine stand-in (not a Unity API): registers scenes and prefabs, runs frames in Unity's
// order and injects touches. It also keeps the engine's object lists and the destroy queue.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameTime = 1f / 30f;

        internal static readonly List<GameObject> s_objects = new List<GameObject>();      // live, non-template
        internal static readonly List<Component> s_components = new List<Component>();     // their components, Transforms aside
        internal static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Func<GameObject>> s_prefabs = new Dictionary<string, Func<GameObject>>();
        internal static int s_suspend, s_templateMode;
        static readonly List<GameObject> s_deferred = new List<GameObject>();
        static readonly List<(Object obj, float at)> s_destroyQueue = new List<(Object, float)>();

        public static void RegisterScene(string name, Action build) => s_scenes[name] = build;

        /// <summary>The builder runs once, as a template, on the first Resources.Load(path).</summary>
        public static void RegisterPrefab(string path, Func<GameObject> build) => s_prefabs[path] = build;

        /// <summary>Every object made inside build() is a prefab template: it never runs and is not in the scene.</summary>
        public static GameObject MakeTemplate(Func<GameObject> build)
        {
            s_templateMode++;
            try { return build(); }
            finally { s_templateMode--; }
        }

        public static void LoadFirstScene(string name) => SceneManager.Load(name);
        public static string ActiveSceneName => SceneManager.s_active;
        public static List<GameObject> AllObjects() => s_objects.FindAll(go => !go.m_destroyed);

        public static void RunFrame()
        {
            Time.BeginFrame();
            Input.NextFrame();
            StartPass();
            CallAll("Update", true);
            Coroutine.RunPass(false);
            CallAll("LateUpdate", true);
            Coroutine.RunPass(true);
            DestroyPass();
            SceneManager.Tick();
            Time.Advance();
        }

        public static void RunSeconds(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-3);
            for (int i = 0; i < frames; i++) RunFrame();
        }

        /// <summary>A touch that begins on the next frame and ends on the one after.</summary>
        public static void Touch(Vector2 screenPos) => Input.Add(new[] { (screenPos, TouchPhase.Began), (screenPos, TouchPhase.Ended) });

        /// <summary>A touch that begins at `from`, moves to `to` over `frames` frames, then ends there.</summary>
        public static void Drag(Vector2 from, Vector2 to, int frames)
        {
            frames = Math.Max(1, frames);
            var steps = new List<(Vector2, TouchPhase)> { (from, TouchPhase.Began) };
            for (int i = 1; i <= frames; i++) steps.Add((from + (to - from) * (i / (float)frames), TouchPhase.Moved));
            steps.Add((to, TouchPhase.Ended));
            Input.Add(steps);
        }

        public static void RaiseApplicationFocus(bool focus) => CallAll("OnApplicationFocus", false, focus);
        public static void RaiseApplicationPause(bool pause) => CallAll("OnApplicationPause", false, pause);

        /// <summary>For tests: every object goes at once (kept ones too); input, coroutines, time and saved data start afresh.</summary>
        public static void Reset()
        {
            s_suspend = s_templateMode = 0;
            DestroyAll(false);
            s_objects.Clear();
            s_components.Clear();
            s_deferred.Clear();
            s_destroyQueue.Clear();
            Coroutine.s_all.Clear();
            SceneManager.Clear();
            Input.Clear();
            Time.Reset();
            PlayerPrefs.Reload();
            Resources.Clear();
        }

        static void StartPass()
        {
            for (bool any = true; any;)
            {
                any = false;
                foreach (Component c in s_components.ToArray())
                {
                    if (!c.m_onEnabled || c.m_started || c.m_destroyed) continue;
                    any = true;
                    c.m_started = true;
                    if (c.Call("Start") is IEnumerator routine && c is MonoBehaviour mb && mb.m_go.IsRunning) Coroutine.Start(mb, routine);
                }
            }
        }

        // To every enabled component on an active object (for Update/LateUpdate: once it has started).
        static void CallAll(string message, bool startedOnly, params object[] args)
        {
            foreach (Component c in s_components.ToArray())
                if (c.m_onEnabled && (c.m_started || !startedOnly) && !c.m_destroyed) c.Call(message, args);
        }

        // Objects made while a scene or a clone is being put together wake (Awake/OnEnable) once it is complete.
        internal static void Defer(GameObject go)
        {
            if (!go.m_deferred) { go.m_deferred = true; s_deferred.Add(go); }
        }

        internal static void Resume()
        {
            if (--s_suspend > 0) return;
            while (s_deferred.Count > 0)
            {
                GameObject[] batch = s_deferred.ToArray();
                s_deferred.Clear();
                foreach (GameObject go in batch) go.m_deferred = false;
                foreach (GameObject go in batch)
                    foreach (Component c in go.m_components.ToArray()) c.Refresh();
            }
        }

        internal static void Build(Action build)
        {
            s_suspend++;
            try { build(); }
            finally { Resume(); }
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (obj) s_destroyQueue.Add((obj, Time.time + delay));
        }

        static void DestroyPass()
        {
            for (int round = 0; round < 10 && s_destroyQueue.Count > 0; round++)
            {
                Predicate<(Object obj, float at)> isDue = d => d.at <= Time.time + 1e-4f;
                var due = s_destroyQueue.FindAll(isDue);
                if (due.Count == 0) break;
                s_destroyQueue.RemoveAll(isDue);
                foreach (var d in due) DestroyNow(d.obj);
            }
            s_objects.RemoveAll(go => go.m_destroyed);
            s_components.RemoveAll(c => c.m_destroyed);
        }

        internal static void DestroyAll(bool keepKept)
        {
            foreach (GameObject go in s_objects.ToArray())
                if (!go.m_destroyed && go.transform.m_parent == null && !(keepKept && go.m_keep)) DestroyNow(go);
            s_objects.RemoveAll(go => go.m_destroyed);
            s_components.RemoveAll(c => c.m_destroyed);
        }

        // OnDisable, then OnDestroy (for components that woke), for the whole hierarchy; then it is gone.
        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
            var comps = new List<Component>();
            var tree = new List<GameObject>();
            if (obj is GameObject root) Gather(root, tree);
            else if (obj is Component one) comps.Add(one);
            else { obj.m_destroyed = true; return; }
            foreach (GameObject go in tree) { go.m_dying = true; comps.AddRange(go.m_components); }
            foreach (Component c in comps) if (c.m_onEnabled) { c.m_onEnabled = false; c.Call("OnDisable"); }
            foreach (Component c in comps) if (c.m_awoken && !c.m_destroyed) c.Call("OnDestroy");
            foreach (Component c in comps) c.m_destroyed = true;
            foreach (GameObject go in tree) go.m_destroyed = true;
            if (obj is Component comp) comp.m_go.m_components.Remove(comp);
            else tree[0].transform.m_parent?.m_children.Remove(tree[0].transform);
        }

        static void Gather(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.m_children) Gather(child.gameObject, tree);
        }
    }
}
