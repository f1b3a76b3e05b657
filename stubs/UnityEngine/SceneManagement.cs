// Stands in for UnityEngine.SceneManagement: a scene is the builder the host registered under its name. A load
// destroys every object not kept by DontDestroyOnLoad, then builds the scene, at the end of the frame.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static string s_active = "";
        static string s_pending;
        static readonly List<(AsyncOperation op, string scene)> s_loading = new List<(AsyncOperation, string)>();

        /// <summary>Switches at the end of this frame.</summary>
        public static void LoadScene(string sceneName) { s_pending = sceneName; }

        /// <summary>Progress rises over a few frames and holds at 0.9 until allowSceneActivation; isDone once loaded.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            s_loading.Add((op, sceneName));
            return op;
        }

        internal static void Tick()
        {
            foreach (var (op, scene) in s_loading.ToArray())
            {
                if (op.progress < 0.9f) op.progress = Mathf.Min(0.9f, op.progress + 0.3f);
                else if (op.allowSceneActivation)
                {
                    s_loading.Remove((op, scene));
                    Load(scene);
                    op.progress = 1f;
                    op.isDone = true;
                }
            }
            if (s_pending != null)
            {
                string scene = s_pending;
                s_pending = null;
                Load(scene);
            }
        }

        internal static void Load(string sceneName)
        {
            if (!EngineHost.s_scenes.TryGetValue(sceneName, out System.Action build))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: the host registered no scene by that name");
                return;
            }
            EngineHost.DestroyAll(true);
            s_active = sceneName;
            EngineHost.Build(build);
        }

        internal static void Clear()
        {
            s_active = "";
            s_pending = null;
            s_loading.Clear();
        }
    }
}
