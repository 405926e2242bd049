// Part of the stand-in for the Unity engine: AudioClip, AudioSource and AudioListener keep their state; no sound plays.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        // No samples are here: a clip lasts 1 second unless told otherwise.
        public float length = 1f;
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioSource() { Registry<AudioSource>.Add(this); }

        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake = true;

        [NonSerialized] bool m_Playing, m_Paused;
        [NonSerialized] float m_Time, m_OneShotLeft;
        [NonSerialized] ActivationWatch m_Watch;

        // Unity plays a playOnAwake source when its object becomes active; here that is noticed the first time the
        // source is touched or ticked while active.
        void CheckActivation()
        {
            if (m_Watch.Activated(gameObject) && enabled && playOnAwake && !m_Playing && clip != null) Play();
        }

        public bool isPlaying { get { CheckActivation(); return (m_Playing && !m_Paused) || m_OneShotLeft > 0f; } }

        public void Play()
        {
            m_Watch.Activated(gameObject);
            if (clip == null) return;
            m_Playing = true; m_Paused = false;
            m_Time = 0f;
        }

        public void Stop() { CheckActivation(); m_Playing = false; m_Paused = false; m_Time = 0f; m_OneShotLeft = 0f; }
        public void Pause() { CheckActivation(); if (m_Playing) m_Paused = true; }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip != null) m_OneShotLeft = Math.Max(m_OneShotLeft, clip.length);
        }

        /// <summary>A frame: a clip that is not looping stops at its end.</summary>
        internal void Advance(float dt)
        {
            CheckActivation();
            if (m_OneShotLeft > 0f) m_OneShotLeft = Math.Max(0f, m_OneShotLeft - dt);
            if (!m_Playing || m_Paused) return;
            m_Time += dt;
            if (clip != null && m_Time >= clip.length)
            {
                if (loop) m_Time %= Math.Max(clip.length, 1E-03f);
                else { m_Playing = false; m_Time = 0f; }
            }
        }
    }

    public sealed class AudioListener : Behaviour { }
}
