// Stands in for UnityEngine.Component, Behaviour and MonoBehaviour: the life cycle (Awake, OnEnable, Start, Update,
// LateUpdate, OnDisable, OnDestroy), called by name on every component type, and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_go;
        internal bool m_awoken, m_onEnabled, m_started;

        public GameObject gameObject => m_go;
        public Transform transform => m_go.m_transform;
        public string tag { get => m_go.tag; set => m_go.tag = value; }
        public T GetComponent<T>() => m_go.GetComponent<T>();
        public Component GetComponent(Type type) => m_go.GetComponent(type);
        public T[] GetComponents<T>() => m_go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_go.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName, SendMessageOptions options) => m_go.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
            m_go.SendMessage(methodName, value, options);

        internal virtual bool IsEnabled => true;

        // Calls Awake / OnEnable / OnDisable as the object's active state and the component's enabled flag require.
        internal void Refresh()
        {
            if (this is Transform || m_destroyed) return;
            bool on = m_go.IsRunning;
            if (on && EngineHost.s_suspend > 0) { EngineHost.Defer(m_go); return; }
            if (on && !m_awoken)
            {
                m_awoken = true;
                Call("Awake");
            }
            bool en = m_go.IsRunning && IsEnabled && !m_destroyed;
            if (en && !m_onEnabled) { m_onEnabled = true; Call("OnEnable"); }
            else if (!en && m_onEnabled) { m_onEnabled = false; Call("OnDisable"); }
            if (this is MonoBehaviour && !m_go.IsRunning) Coroutine.StopAll(this);
        }

        internal object Call(string message, params object[] args)
        {
            MethodInfo m = Messages.Find(GetType(), message, args.Length > 0);
            return m == null ? null : Messages.Invoke(this, m, m.GetParameters().Length == 0 ? null : args);
        }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;
        internal override bool IsEnabled => m_enabled;

        /// <summary>A disabled behaviour gets no Update; switching raises OnDisable / OnEnable.</summary>
        public bool enabled
        {
            get => m_enabled;
            set { if (m_enabled == value) return; m_enabled = value; Refresh(); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the routine at once up to its first yield, then on later frames; it stops with the object.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!m_go.IsRunning)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutine.Start(this, routine);
        }
    }

    // Finds message methods by name on a type and its bases (any access level), cached per type. With an argument,
    // a method taking one parameter is preferred to one taking none.
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, bool), MethodInfo> s_cache = new Dictionary<(Type, string, bool), MethodInfo>();

        public static MethodInfo Find(Type type, string name, bool withArg)
        {
            var key = (type, name, withArg);
            if (s_cache.TryGetValue(key, out MethodInfo found)) return found;
            MethodInfo best = null;
            for (Type t = type; t != null && best == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    int n = m.GetParameters().Length;
                    if (m.Name != name || m.IsGenericMethodDefinition || n > (withArg ? 1 : 0)) continue;
                    if (best == null || n == 1) best = m;
                }
            return s_cache[key] = best;
        }

        // Unity logs an exception thrown by a script and carries on with the next one.
        public static object Invoke(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { Debug.LogError("Failed to call function " + m.Name + " of class " + m.DeclaringType.Name + ": " + e.Message); }
            return null;
        }
    }
}
