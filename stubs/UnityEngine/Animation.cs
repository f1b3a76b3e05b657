// Stands in for UnityEngine's animation and timed playback: Animator (states given by the host, with events), AnimatorStateInfo,
// AnimationCurve/Keyframe, ParticleSystem, AudioSource/AudioClip.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // An animation event: at `time` seconds into its state, calls `functionName` (with `stringParameter` when it is not null) on the object's components.
    public struct AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter;
        public AnimationEvent(float time, string functionName, string stringParameter = null) { this.time = time; this.functionName = functionName; this.stringParameter = stringParameter; }
    }

    public struct AnimatorStateInfo
    {
        internal string m_name;
        public float normalizedTime;
        public float length;
        public bool IsName(string name) => m_name != null && (name == m_name || name == "Base Layer." + m_name);
    }

    // Plays one state at a time; a state plays once and then stays at its end. The first state added is the entry state,
    // played when the animator is enabled and nothing else was asked.
    public class Animator : Behaviour
    {
        class State
        {
            public string name;
            public float length;
            public AnimationEvent[] events;
        }

        // Built by the host (usually on a prefab template); Instantiate gives each clone its own copy.
        List<State> m_states = new List<State>();
        State m_cur;
        float m_time;
        bool m_ended;
        int m_plays;

        public float speed = 1f;

        public void AddState(string name, float length, params AnimationEvent[] events)
        {
            var sorted = (AnimationEvent[])events.Clone();
            Array.Sort(sorted, (a, b) => a.time.CompareTo(b.time));
            m_states.RemoveAll(s => s.name == name);
            m_states.Add(new State { name = name, length = length, events = sorted });
        }

        // Without a normalizedTime, playing the current state again keeps it going; otherwise the state starts at that point.
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            State s = m_states.Find(x => x.name == stateName);
            if (s == null) { Debug.LogWarning("Animator.GotoState: State could not be found: " + stateName); return; }
            if (float.IsNegativeInfinity(normalizedTime) && s == m_cur) return;
            Enter(s, float.IsNegativeInfinity(normalizedTime) ? 0 : normalizedTime);
        }

        // There are no transitions here: a trigger named like a state starts that state; any other trigger does nothing.
        public void SetTrigger(string name)
        {
            State s = m_states.Find(x => x.name == name);
            if (s != null) Enter(s, 0);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (m_cur == null) return new AnimatorStateInfo();
            return new AnimatorStateInfo { m_name = m_cur.name, length = m_cur.length, normalizedTime = m_cur.length > 0 ? m_time / m_cur.length : 1 };
        }

        void Enter(State s, float normalizedTime)
        {
            m_cur = s;
            m_time = Mathf.Clamp01(normalizedTime) * s.length;
            m_ended = false;
            m_plays++;
        }

        void OnDisable() { m_cur = null; }

        // Advances by scaled time times speed and fires the events passed, those at the very end included when the state ends.
        void Update()
        {
            if (m_cur == null && m_states.Count > 0) Enter(m_states[0], 0);
            if (m_cur == null || m_ended) return;
            State s = m_cur;
            int plays = m_plays;
            float from = m_time, to = Mathf.Min(from + Time.deltaTime * Mathf.Max(speed, 0), s.length);
            m_time = to;
            m_ended = to >= s.length;
            foreach (AnimationEvent e in s.events)
            {
                if (e.time < from || e.time > to || e.time == to && !m_ended) continue;
                gameObject.SendMessage(e.functionName, e.stringParameter);   // a null parameter sends none
                if (plays != m_plays || m_cur != s) return; // a handler started another state or disabled the animator
            }
        }
    }

    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) : this(time, value, 0, 0) { }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    // Hermite curve through its keys (zero tangents ease in and out, an infinite one holds the value); clamped outside them.
    public class AnimationCurve
    {
        Keyframe[] m_keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            m_keys = (Keyframe[])keys.Clone();
            Array.Sort(m_keys, (a, b) => a.time.CompareTo(b.time));
        }

        public Keyframe[] keys => (Keyframe[])m_keys.Clone();

        public float Evaluate(float t)
        {
            if (m_keys.Length == 0) return 0;
            if (t <= m_keys[0].time) return m_keys[0].value;
            int i = 1;
            while (i < m_keys.Length && m_keys[i].time < t) i++;
            if (i == m_keys.Length) return m_keys[i - 1].value;
            Keyframe a = m_keys[i - 1], b = m_keys[i];
            float dt = b.time - a.time;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * a.outTangent * dt
                + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * b.inTangent * dt;
        }
    }

    // A particle effect's clock: plays for main.duration seconds of scaled time (1 s unless set), then stops by itself.
    public class ParticleSystem : Component
    {
        public struct MainModule
        {
            readonly ParticleSystem m_system;
            internal MainModule(ParticleSystem system) { m_system = system; }
            public float duration { get => m_system.m_duration; set => m_system.m_duration = value; }
        }

        float m_duration = 1f;
        bool m_playing;

        // Seconds since the last start.
        public float time;
        public bool isPlaying => m_playing;
        public MainModule main => new MainModule(this);

        // Starts this system (and those below it) from time 0 unless it is already playing.
        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem p in Systems(withChildren))
                if (!p.m_playing) { p.m_playing = true; p.time = 0; }
        }

        public void Stop(bool withChildren = true)
        {
            foreach (ParticleSystem p in Systems(withChildren)) p.m_playing = false;
        }

        ParticleSystem[] Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };

        void Update()
        {
            if (!m_playing) return;
            time = Mathf.Min(time + Time.deltaTime, m_duration);
            if (time >= m_duration) m_playing = false;
        }
    }

    // A sound asset. The audio is missing here, so every clip is a placeholder that lasts `length` seconds (1).
    public class AudioClip : Object
    {
        public float length { get; internal set; } = 1f;
    }

    // Plays its clip in unscaled time (a pause does not stop sound): once, or over and over when loop is set.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        public float volume = 1f;
        // Seconds into the clip.
        public float time;
        bool m_playing;

        public bool isPlaying => m_playing;

        public void Play()
        {
            time = 0;
            m_playing = clip != null;
        }

        public void Stop()
        {
            m_playing = false;
            time = 0;
        }

        void OnDisable() { Stop(); }

        void Update()
        {
            if (!m_playing) return;
            time += Time.unscaledDeltaTime;
            if (time < clip.length) return;
            if (loop && clip.length > 0) time %= clip.length;
            else Stop();
        }
    }
}
