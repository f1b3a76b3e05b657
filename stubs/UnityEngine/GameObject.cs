// Stands in for UnityEngine.GameObject: active state, tag, components, Find by name or path, SendMessage.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// A GameObject keeps its Transform first in its component list and the other components after
    /// it. Outside template mode, adding a component registers it with EngineHost and calls Refresh
    /// at once. If a build is suspended, Refresh defers the object instead. SetActive refreshes the
    /// whole subtree. Lookups and SendMessage skip destroyed components.
    /// </summary>
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_activeSelf = true;
        internal readonly bool m_template;   // a prefab template: never runs, not in the scene
        internal bool m_keep;                // DontDestroyOnLoad (set on a root)
        internal bool m_dying, m_deferred;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_template = EngineHost.s_templateMode > 0;
            bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            Attach(rect ? new RectTransform() : new Transform());
            if (!m_template) EngineHost.s_objects.Add(this);
            foreach (Type t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
            if (!m_template && EngineHost.s_suspend > 0) EngineHost.Defer(this);
        }

        public Transform transform => m_transform;
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy => m_activeSelf && (m_transform.m_parent == null || m_transform.m_parent.gameObject.activeInHierarchy);
        internal bool IsRunning => !m_destroyed && !m_dying && !m_template && activeInHierarchy;

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            m_activeSelf = value;
            RefreshTree();
        }

        // Brings every component of this object and below in line with its active state (Awake/OnEnable/OnDisable).
        internal void RefreshTree()
        {
            foreach (Component c in m_components.ToArray()) c.Refresh();
            foreach (Transform child in m_transform.m_children.ToArray()) child.gameObject.RefreshTree();
        }

        internal void Attach(Component c)
        {
            c.m_go = this;
            if (c is Transform t) { m_transform = t; m_components.Insert(0, t); return; }
            m_components.Add(c);
            if (!m_template) EngineHost.s_components.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform)) return m_transform as RectTransform ?? ReplaceTransform();
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            c.Refresh();
            return c;
        }

        // A UI object gets a RectTransform in place of its Transform, keeping its place in the hierarchy.
        RectTransform ReplaceTransform()
        {
            Transform old = m_transform;
            var rt = new RectTransform();
            rt.CopyFrom(old);
            rt.m_go = this;
            rt.m_parent = old.m_parent;
            if (old.m_parent != null) old.m_parent.m_children[old.m_parent.m_children.IndexOf(old)] = rt;
            rt.m_children.AddRange(old.m_children);
            foreach (Transform child in rt.m_children) child.m_parent = rt;
            old.m_children.Clear();
            old.m_destroyed = true;
            m_components[0] = rt;
            m_transform = rt;
            return rt;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components) if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in m_components) if (!c.m_destroyed && c is T t) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.m_components) if (!c.m_destroyed && c is T t) list.Add(t);
            foreach (Transform child in go.m_transform.m_children) Collect(child.gameObject, includeInactive, list);
        }

        public void SendMessage(string methodName, SendMessageOptions options) => Send(methodName, false, null, options);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
            Send(methodName, value != null, value, options);

        // Calls the method by that name (any access, inherited too) on every script of the object, as Unity does.
        void Send(string methodName, bool hasArg, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in m_components.ToArray())
            {
                if (c.m_destroyed || !(c is MonoBehaviour)) continue;
                MethodInfo m = Messages.Find(c.GetType(), methodName, hasArg);
                if (m == null) continue;
                received = true;
                Messages.Invoke(c, m, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>An active object by name, or by path "a/b/c" (parent names above it; a leading "/" means a root).</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject go in EngineHost.s_objects)
            {
                if (go.m_destroyed || go.m_name != parts[parts.Length - 1] || !go.activeInHierarchy) continue;
                Transform t = go.m_transform;
                int i = parts.Length - 2;
                for (; i >= 0 && t.m_parent != null && t.m_parent.gameObject.m_name == parts[i]; i--) t = t.m_parent;
                if (i < 0 && (!name.StartsWith("/") || t.m_parent == null)) return go;
            }
            return null;
        }
    }
}
