// Part of the stand-in for the Unity engine: ParticleSystem keeps its play state and time; no particles are drawn.
using System;

namespace UnityEngine
{
    [RequireComponent(typeof(ParticleSystemRenderer))]
    public class ParticleSystem : Component
    {
        public ParticleSystem() { Registry<ParticleSystem>.Add(this); }

        public float duration = 5f;
        public bool loop = true;
        public bool playOnAwake = true;
        public float startDelay;
        public float startLifetime = 5f;
        public float startSize = 1f;

        [NonSerialized] bool m_Playing, m_Paused;
        [NonSerialized] float m_Time;
        [NonSerialized] ActivationWatch m_Watch;

        // Unity starts a playOnAwake system when its object becomes active; here that is noticed the first time the
        // system is touched or ticked while active.
        void CheckActivation()
        {
            if (m_Watch.Activated(gameObject) && playOnAwake && !m_Playing) Begin();
        }

        void Begin()
        {
            m_Time = 0f;
            m_Playing = true;
            m_Paused = false;
        }

        public bool isPlaying { get { CheckActivation(); return m_Playing && !m_Paused; } }

        ParticleSystem[] Targets(bool withChildren)
        {
            ParticleSystem[] all = withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
            foreach (ParticleSystem p in all) p.CheckActivation();
            return all;
        }

        /// <summary>Starts (or resumes) this system and, by default, those below it; a playing one is not restarted.</summary>
        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            foreach (ParticleSystem p in Targets(withChildren))
            {
                if (!p.m_Playing) p.Begin();
                p.m_Paused = false;
            }
        }

        public void Stop() { Stop(true); }
        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem p in Targets(withChildren)) { p.m_Playing = false; p.m_Paused = false; }
        }

        public void Pause() { Pause(true); }
        public void Pause(bool withChildren)
        {
            foreach (ParticleSystem p in Targets(withChildren)) if (p.m_Playing) p.m_Paused = true;
        }

        /// <summary>Removes the live particles: a stopped system is back at its start.</summary>
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren)
        {
            foreach (ParticleSystem p in Targets(withChildren)) if (!p.m_Playing) p.m_Time = 0f;
        }

        /// <summary>A frame: a one-shot system stops once its last particle would have died (delay + duration + lifetime).</summary>
        internal void Advance(float dt)
        {
            CheckActivation();
            if (!m_Playing || m_Paused) return;
            m_Time += dt;
            if (!loop && m_Time >= startDelay + duration + startLifetime) m_Playing = false;
        }
    }

    /// <summary>Notices when a component's object has become active again: true on the first call in a frame after
    /// a frame in which it was not seen active (the stand-in's playOnAwake / playAutomatically).</summary>
    internal struct ActivationWatch
    {
        int m_Last;
        bool m_Seen;

        public bool Activated(GameObject go)
        {
            if (go == null || !go.IsLive) return false;
            int f = Time.frameCount;
            bool fresh = !m_Seen || f - m_Last > 1;
            m_Seen = true;
            m_Last = f;
            return fresh;
        }
    }
}
