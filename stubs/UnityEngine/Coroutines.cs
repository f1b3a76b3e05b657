// Stands in for Unity's coroutine scheduler and yield instructions: null (next frame), WaitForSeconds (scaled
// time), WaitForEndOfFrame, a nested IEnumerator, a started Coroutine, AsyncOperation and WWW (until done).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Each started coroutine keeps a stack of enumerators, so a yielded IEnumerator runs inline
    /// until it finishes. RunPass runs once after Update and once at the end of the frame. It
    /// resumes every coroutine whose yielded wait is over. It drops those that finished, threw, or
    /// whose object stopped running.
    /// </summary>
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal static readonly List<Coroutine> s_all = new List<Coroutine>();

        readonly MonoBehaviour m_owner;
        readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        object m_wait;
        float m_resumeAt;
        int m_frame;          // frame of the last yield
        bool m_yieldedAtEnd;  // that yield came from the end-of-frame pass
        internal bool m_done;

        Coroutine(MonoBehaviour owner, IEnumerator routine) { m_owner = owner; m_stack.Push(routine); }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner, routine);
            s_all.Add(c);
            c.Step(false);
            return c;
        }

        internal static void StopAll(Component owner)
        {
            foreach (Coroutine c in s_all) if (ReferenceEquals(c.m_owner, owner)) c.m_done = true;
        }

        /// <summary>Resumes every coroutine whose wait is over: the main pass after Update, or the end-of-frame pass.</summary>
        internal static void RunPass(bool endOfFrame)
        {
            foreach (Coroutine c in s_all.ToArray())
            {
                if (c.m_done) continue;
                if (!c.m_owner.m_go.IsRunning || c.m_owner.m_destroyed) { c.m_done = true; continue; }
                if (c.Ready(endOfFrame)) c.Step(endOfFrame);
            }
            s_all.RemoveAll(c => c.m_done);
        }

        bool Ready(bool endOfFrame)
        {
            bool laterFrame = m_frame < Time.frameCount;
            switch (m_wait)
            {
                case WaitForEndOfFrame _: return endOfFrame && (laterFrame || !m_yieldedAtEnd);
                case WaitForSeconds _: return !endOfFrame && laterFrame && Time.time >= m_resumeAt - 1e-4f;
                case Coroutine c: return !endOfFrame && c.m_done;
                case AsyncOperation op: return !endOfFrame && op.isDone;
                case WWW www: return !endOfFrame && www.isDone;
                default: return !endOfFrame && laterFrame;
            }
        }

        void Step(bool endOfFrame)
        {
            while (m_stack.Count > 0 && !m_done)
            {
                IEnumerator e = m_stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); m_done = true; return; }
                if (!more) { m_stack.Pop(); continue; }
                if (e.Current is IEnumerator nested) { m_stack.Push(nested); continue; }
                m_wait = e.Current;
                m_frame = Time.frameCount;
                m_yieldedAtEnd = endOfFrame;
                if (m_wait is WaitForSeconds w) m_resumeAt = Time.time + w.m_seconds;
                return;
            }
            m_done = true;
        }
    }
}
