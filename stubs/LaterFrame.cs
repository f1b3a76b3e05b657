// Not a stand-in itself: a small runner the service stand-ins (store, sign-in, ads) share to answer on a
// later frame, as the real services answer asynchronously. It lives on a hidden object kept across scenes.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Stubs {
    internal class LaterFrame : MonoBehaviour {
        static LaterFrame s_runner;
        List<Action> m_queued = new List<Action>();   // asked for this frame: armed at its LateUpdate
        List<Action> m_armed = new List<Action>();    // run at the next Update, so always on a later frame

        public static void Run(Action action) {
            if (s_runner == null) {
                var go = new GameObject("~services");
                DontDestroyOnLoad(go);
                s_runner = go.AddComponent<LaterFrame>();
            }
            s_runner.m_queued.Add(action);
        }

        void Update() {
            var due = m_armed;
            m_armed = new List<Action>();
            foreach (var action in due) action();
        }

        void LateUpdate() {
            m_armed.AddRange(m_queued);
            m_queued.Clear();
        }
    }
}
