// Stands in for UnityEngine.Resources and TextAsset. A file under the output's Resources/ folder is a TextAsset; a
// path the host registered is that prefab (a template); any other object type is a blank placeholder (missing art).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public byte[] bytes { get; }
        public string text { get; }

        /// <summary>
        /// Internal here and built from raw bytes, where Unity's TextAsset offers a public
        /// constructor that takes the text.
        /// </summary>
        internal TextAsset(string name, byte[] bytes)
        {
            this.name = name;
            this.bytes = bytes;
            using (var reader = new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true)) text = reader.ReadToEnd();
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance;
            string name = Path.GetFileName(path);
            bool component = typeof(Component).IsAssignableFrom(type);
            if ((type == typeof(Object) || type == typeof(GameObject) || component) && EngineHost.s_prefabs.TryGetValue(path, out Func<GameObject> build))
            {
                var prefab = (GameObject)Cached("prefab:" + path, () => EngineHost.MakeTemplate(build));
                return component ? prefab.GetComponent(type) : prefab;
            }
            if (type == typeof(Object) || type == typeof(TextAsset)) return Cached("text:" + path, () => ReadText(path, name));
            // A GameObject path the host did not register gives an empty template named after the
            // file here, whereas Unity returns null for a path with no asset.
            if (type == typeof(GameObject)) return Cached("prefab:" + path, () => EngineHost.MakeTemplate(() => new GameObject(name)));
            if (component)
                return ((GameObject)Cached(type.FullName + ":" + path, () => EngineHost.MakeTemplate(() => new GameObject(name, type)))).GetComponent(type);
            return Cached(type.FullName + ":" + path, () =>
            {
                var placeholder = (Object)Activator.CreateInstance(type, true);
                placeholder.name = name;
                return placeholder;
            });
        }

        static Object Cached(string key, Func<Object> make)
        {
            if (s_cache.TryGetValue(key, out Object o) && o) return o;
            return s_cache[key] = make();
        }

        static TextAsset ReadText(string path, string name)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            foreach (string file in Directory.GetFiles(dir, name + ".*"))
                if (Path.GetFileNameWithoutExtension(file) == name) return new TextAsset(name, File.ReadAllBytes(file));
            string bare = Path.Combine(dir, name);
            return File.Exists(bare) ? new TextAsset(name, File.ReadAllBytes(bare)) : null;
        }

        internal static void Clear() => s_cache.Clear();
    }
}
