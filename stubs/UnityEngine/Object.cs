// Stands in for UnityEngine.Object: names, Unity's null (a destroyed object equals null and is false), Destroy,
// DontDestroyOnLoad and Instantiate, which clones a whole hierarchy and re-points references that pointed into it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal string m_name;
        internal bool m_destroyed;

        public string name
        {
            get => this is Component c ? c.gameObject.m_name : m_name;
            set { if (this is Component c) c.gameObject.m_name = value; else m_name = value; }
        }

        internal static bool Dead(Object o) => ReferenceEquals(o, null) || o.m_destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => o is Object x ? this == x : o == null && m_destroyed;
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        /// <summary>Destroys the object at the end of this frame (or once `t` seconds of game time have passed).</summary>
        public static void Destroy(Object obj, float t = 0f) => EngineHost.QueueDestroy(obj, t);

        /// <summary>Keeps the object's whole hierarchy (from its root) alive across scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (!go) return;
            Transform t = go.transform;
            while (t.m_parent != null) t = t.m_parent;
            t.gameObject.m_keep = true;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null);
        /// <summary>The clone keeps the template's local position under the new parent.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent);

        static Object Clone(Object original, Transform parent)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                // This is a shallow copy: reference fields still point at the original's objects,
                // unlike Unity, which copies a ScriptableObject's serialized data into the clone.
                var copy = (Object)original.MemberwiseClone();
                copy.m_name = original.m_name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root;
            EngineHost.s_suspend++;
            try
            {
                root = CloneTree(src, map);
                root.m_name = src.m_name + "(Clone)";
                var cloner = new Cloner(map);
                foreach (var pair in new List<KeyValuePair<object, object>>(map))
                    if (pair.Key is Component c && !(c is Transform)) cloner.CopyFields(c, pair.Value, c.GetType());
                if (parent != null) root.transform.SetParent(parent, false);
            }
            finally { EngineHost.Resume(); }
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.m_name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.m_activeSelf = src.m_activeSelf;
            go.tag = src.tag;
            map[src] = go;
            go.transform.CopyFrom(src.transform);
            map[src.transform] = go.transform;
            foreach (Component c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(n);
                if (c is Behaviour b) ((Behaviour)n).m_enabled = b.m_enabled;
                map[c] = n;
            }
            foreach (Transform child in src.transform.m_children)
                if (!child.m_destroyed) CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        // Copies field values from a template to its clone with Unity's rules: game classes give their public and
        // [SerializeField] fields, the engine stand-in's own classes give all fields; references into the template
        // are re-pointed at the clone.
        sealed class Cloner
        {
            static readonly Assembly s_stubs = typeof(Object).Assembly;
            static readonly HashSet<Type> s_core = new HashSet<Type> {
                typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform) };
            readonly Dictionary<object, object> m_map;
            public Cloner(Dictionary<object, object> map) { m_map = map; }

            public void CopyFields(object from, object to, Type type)
            {
                for (Type t = type; t != null && t != typeof(object) && !s_core.Contains(t); t = t.BaseType)
                {
                    bool stub = t.Assembly == s_stubs;
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!stub && (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || !f.IsPublic && !f.IsDefined(typeof(SerializeField)))) continue;
                        if (!stub && !Serialized(f.FieldType)) continue;
                        f.SetValue(to, Copy(f.GetValue(from)));
                    }
                }
            }

            // What Unity keeps of a game field: values, engine objects, arrays/lists of those and [Serializable] classes.
            static bool Serialized(Type t)
            {
                if (t.IsArray) return Serialized(t.GetElementType());
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serialized(t.GetGenericArguments()[0]);
                return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.Assembly == s_stubs
                    || t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly
                    && !typeof(Delegate).IsAssignableFrom(t);
            }

            object Copy(object v)
            {
                if (v == null || v is string || v is Type || v.GetType().IsValueType) return v;
                if (m_map.TryGetValue(v, out object mapped)) return mapped;
                if (v is Object) return v;
                if (v is Delegate d)
                    return d.Target != null && m_map.TryGetValue(d.Target, out object target)
                        ? Delegate.CreateDelegate(d.GetType(), target, d.Method) : d;
                Type type = v.GetType();
                if (v is Array a)
                {
                    Array na = Array.CreateInstance(type.GetElementType(), a.Length);
                    m_map[v] = na;
                    for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i)), i);
                    return na;
                }
                if (v is IList list && type.IsGenericType)
                {
                    var nl = (IList)Activator.CreateInstance(type);
                    m_map[v] = nl;
                    foreach (object e in list) nl.Add(Copy(e));
                    return nl;
                }
                if (v is IDictionary dict && type.IsGenericType)
                {
                    var nd = (IDictionary)Activator.CreateInstance(type);
                    m_map[v] = nd;
                    foreach (DictionaryEntry e in dict) nd[Copy(e.Key)] = Copy(e.Value);
                    return nd;
                }
                if (type.Assembly == typeof(object).Assembly) return v;
                object n = type.Assembly != s_stubs && type.GetConstructor(Type.EmptyTypes) != null
                    ? Activator.CreateInstance(type) : RuntimeHelpers.GetUninitializedObject(type);
                // Recording the copy here keeps a plain class shared by two fields shared in the
                // clone, unlike Unity, which serializes such classes by value and gives each field
                // its own copy.
                m_map[v] = n;
                CopyFields(v, n, type);
                return n;
            }
        }
    }
}
