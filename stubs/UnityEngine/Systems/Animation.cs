// Part of the stand-in for the Unity engine: the legacy Animation component with its AnimationStates,
// AnimationClip, UnityEngine.AnimationEvent, Animator and AnimatorStateInfo. Nothing is drawn: states keep
// their time, speed, weight and wrap mode and advance each frame (Animations.Tick).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        // No keyframes are here: a clip lasts 1 second unless told otherwise.
        public float length = 1f;
        public WrapMode wrapMode = WrapMode.Default;

        public AnimationClip() { }
        internal AnimationClip(string clipName) { name = clipName; }
    }

    public sealed class AnimationEvent
    {
        public string functionName = "";
        public string stringParameter = "";
        public float floatParameter;
        public int intParameter;
        public float time;
    }

    public sealed class AnimationState
    {
        internal readonly Animation m_Animation;
        internal float m_Time;
        internal float m_TargetWeight;
        internal float m_FadeSpeed;
        internal bool m_Enabled;
        internal bool m_Unlisted;

        internal AnimationState(Animation owner, AnimationClip clip, string stateName)
        {
            m_Animation = owner;
            this.clip = clip;
            name = stateName;
            speed = 1f;
            wrapMode = clip.wrapMode;
        }

        public string name { get; set; }
        public AnimationClip clip { get; private set; }
        public float length { get { return clip.length; } }
        public float speed { get; set; }
        internal int layer { get; set; }
        internal float weight { get; set; }
        public WrapMode wrapMode { get; set; }

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                m_Enabled = value;
                if (value) { if (weight <= 0f && m_TargetWeight <= 0f) weight = 1f; }
            }
        }

        public float time { get { return m_Time; } set { m_Time = value; } }

        public float normalizedTime
        {
            get { return length > 0f ? m_Time / length : 0f; }
            set { m_Time = value * length; }
        }

        public float normalizedSpeed
        {
            get { return length > 0f ? speed / length : 0f; }
            set { speed = value * length; }
        }

        // The wrap mode that applies: the state's, else the component's, else Once.
        internal WrapMode EffectiveWrap
        {
            get
            {
                if (wrapMode != WrapMode.Default) return wrapMode;
                if (m_Animation != null && m_Animation.wrapMode != WrapMode.Default) return m_Animation.wrapMode;
                return WrapMode.Once;
            }
        }

        internal void Stop()
        {
            m_Enabled = false;
            m_Time = 0f;
            weight = 0f;
            m_TargetWeight = 0f;
            m_FadeSpeed = 0f;
        }

        internal void Advance(float dt)
        {
            if (!m_Enabled) return;
            if (m_FadeSpeed > 0f)
            {
                weight = Mathf.MoveTowards(weight, m_TargetWeight, m_FadeSpeed * dt);
                if (weight == m_TargetWeight)
                {
                    m_FadeSpeed = 0f;
                    if (m_TargetWeight <= 0f) { Stop(); return; }
                }
            }
            float before = m_Time;
            m_Time += dt * speed;
            WrapMode w = EffectiveWrap;
            if ((w == WrapMode.Once || w == WrapMode.Clamp) && (speed >= 0f ? m_Time >= length : m_Time <= 0f))
            {
                // Once: the clip stops at its end and rewinds.
                Stop();
            }
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        public Animation() { Registry<Animation>.Add(this); }

        /// <summary>The clips this object has, by name (a view file lists them: `Animation.clipNames = [idle01, run01:0.8]`,
        /// a clip lasting 1 s unless ":seconds" follows its name). The first is the default clip.</summary>
        public string[] clipNames = new string[0];
        public bool playAutomatically = true;
        public WrapMode wrapMode = WrapMode.Default;
        public AnimationCullingType cullingType = AnimationCullingType.BasedOnRenderers;

        [NonSerialized] readonly List<AnimationState> m_States = new List<AnimationState>();
        [NonSerialized] readonly List<string> m_Queued = new List<string>();
        [NonSerialized] string[] m_LoadedNames;
        AnimationClip m_Clip;
        [NonSerialized] ActivationWatch m_Watch;

        // Unity plays the default clip when the object becomes active (playAutomatically); here that is noticed the
        // first time the component is touched or ticked while active.
        void CheckActivation()
        {
            if (m_Watch.Activated(gameObject) && enabled && playAutomatically && !AnyEnabled())
            {
                AnimationClip c = clip;
                if (c != null) PlayState(c.name, PlayMode.StopSameLayer);
            }
        }

        bool AnyEnabled()
        {
            foreach (AnimationState s in m_States) if (s.m_Enabled) return true;
            return false;
        }

        // States for the listed clip names (the list may be set after the component was made).
        void Sync()
        {
            if (ReferenceEquals(m_LoadedNames, clipNames)) return;
            m_LoadedNames = clipNames;
            if (clipNames == null) return;
            foreach (string entry in clipNames)
            {
                if (string.IsNullOrEmpty(entry)) continue;
                // "name" or "name:seconds"
                string n = entry;
                var clip = new AnimationClip(n);
                int colon = entry.LastIndexOf(':');
                float len;
                if (colon > 0 && float.TryParse(entry.Substring(colon + 1), System.Globalization.NumberStyles.Float,
                        System.Globalization.CultureInfo.InvariantCulture, out len) && len > 0f)
                {
                    n = entry.Substring(0, colon);
                    clip = new AnimationClip(n) { length = len };
                }
                if (Find(n) == null) m_States.Add(new AnimationState(this, clip, n));
            }
        }

        AnimationState Find(string stateName)
        {
            foreach (AnimationState s in m_States) if (s.name == stateName) return s;
            return null;
        }

        /// <summary>The default clip: the one set, else the first listed.</summary>
        public AnimationClip clip
        {
            get
            {
                Sync();
                if (m_Clip != null) return m_Clip;
                return m_States.Count > 0 ? m_States[0].clip : null;
            }
            set { m_Clip = value; }
        }

        /// <summary>The state of a clip by name; a name with no clip gets a state of its own, 1 second long, so
        /// the code that sets speed or wrap mode on it runs on (GetClip still answers null for it).</summary>
        public AnimationState this[string name]
        {
            get
            {
                Sync();
                if (name == null) return null;
                AnimationState s = Find(name);
                if (s == null)
                {
                    s = new AnimationState(this, new AnimationClip(name), name) { m_Unlisted = true };
                    m_States.Add(s);
                }
                return s;
            }
        }

        public AnimationClip GetClip(string name)
        {
            Sync();
            AnimationState s = name == null ? null : Find(name);
            return s != null && !s.m_Unlisted ? s.clip : null;
        }

        public bool isPlaying { get { Sync(); CheckActivation(); return AnyEnabled(); } }

        public bool IsPlaying(string name)
        {
            Sync();
            CheckActivation();
            AnimationState s = name == null ? null : Find(name);
            return s != null && s.m_Enabled;
        }

        /// <summary>Plays the default clip.</summary>
        public bool Play()
        {
            AnimationClip c = clip;
            return c != null && Play(c.name, PlayMode.StopSameLayer);
        }

        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

        /// <summary>Stops the others (of its layer, or all) and plays the state; a state already playing is not rewound.</summary>
        public bool Play(string animation, PlayMode mode)
        {
            if (animation == null) return false;
            Sync();
            CheckActivation();
            return PlayState(animation, mode);
        }

        bool PlayState(string animation, PlayMode mode)
        {
            AnimationState target = this[animation];
            foreach (AnimationState s in m_States)
                if (s != target && (mode == PlayMode.StopAll || s.layer == target.layer)) s.Stop();
            if (!target.m_Enabled) target.m_Time = target.speed < 0f ? target.length : 0f;
            target.m_Enabled = true;
            target.weight = 1f;
            target.m_TargetWeight = 1f;
            target.m_FadeSpeed = 0f;
            m_Queued.Remove(animation);
            return true;
        }

        public void CrossFade(string animation) { CrossFade(animation, 0.3f, PlayMode.StopSameLayer); }
        public void CrossFade(string animation, float fadeLength) { CrossFade(animation, fadeLength, PlayMode.StopSameLayer); }

        /// <summary>Fades the state in and the others (of its layer, or all) out over fadeLength seconds.</summary>
        public void CrossFade(string animation, float fadeLength, PlayMode mode)
        {
            if (animation == null) return;
            if (fadeLength <= 0f) { Play(animation, mode); return; }
            Sync();
            CheckActivation();
            AnimationState target = this[animation];
            foreach (AnimationState s in m_States)
            {
                if (s == target || !s.m_Enabled || !(mode == PlayMode.StopAll || s.layer == target.layer)) continue;
                s.m_TargetWeight = 0f;
                s.m_FadeSpeed = Math.Max(s.weight, 1E-03f) / fadeLength;
            }
            if (!target.m_Enabled)
            {
                target.m_Time = target.speed < 0f ? target.length : 0f;
                target.m_Enabled = true;
                target.weight = 0f;
            }
            target.m_TargetWeight = 1f;
            target.m_FadeSpeed = 1f / fadeLength;
            m_Queued.Remove(animation);
        }

        /// <summary>Plays the state once the others have finished (at once when nothing plays).</summary>
        public AnimationState PlayQueued(string animation)
        {
            if (animation == null) return null;
            AnimationState s = this[animation];
            CheckActivation();
            if (!AnyEnabled()) Play(animation);
            else if (!m_Queued.Contains(animation)) m_Queued.Add(animation);
            return s;
        }

        public void Stop()
        {
            Sync();
            CheckActivation();
            foreach (AnimationState s in m_States) s.Stop();
            m_Queued.Clear();
        }

        public void Stop(string name)
        {
            Sync();
            CheckActivation();
            AnimationState s = name == null ? null : Find(name);
            if (s != null) s.Stop();
            m_Queued.Remove(name);
        }

        public IEnumerator GetEnumerator()
        {
            Sync();
            var list = new List<AnimationState>();
            foreach (AnimationState s in m_States) if (!s.m_Unlisted) list.Add(s);
            return list.GetEnumerator();
        }

        internal void Advance(float dt)
        {
            Sync();
            CheckActivation();
            foreach (AnimationState s in m_States.ToArray()) s.Advance(dt);
            if (m_Queued.Count > 0 && !AnyEnabled())
            {
                string next = m_Queued[0];
                m_Queued.RemoveAt(0);
                Play(next);
            }
        }
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        internal float m_NormalizedTime;
        internal float m_Length;

        public bool IsName(string name) { return m_Name == name || (m_Name != null && name != null && name.EndsWith("." + m_Name)); }
        public float normalizedTime { get { return m_NormalizedTime; } }
        public float length { get { return m_Length; } }
    }

    /// <summary>Keeps the state it was told to play and its time; no controller graph is here, so a state lasts
    /// 1 second and holds its last frame.</summary>
    public class Animator : Behaviour
    {
        public Animator() { Registry<Animator>.Add(this); }

        public float speed = 1f;
        [NonSerialized] string m_State;
        [NonSerialized] float m_Time;

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (m_State != stateName || !float.IsNegativeInfinity(normalizedTime))
                m_Time = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
            m_State = stateName;
        }


        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { m_Name = m_State, m_NormalizedTime = m_Time, m_Length = 1f };
        }

        internal void Advance(float dt)
        {
            if (m_State != null) m_Time += dt * speed;
        }
    }

    /// <summary>Advances every live Animation, Animator, ParticleSystem and AudioSource once a frame (after Update).</summary>
    internal static class Animations
    {
#pragma warning disable CA2255 // the stand-in's own assembly hooks itself into the player loop when it loads
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Hook() { Player.AfterUpdate += Tick; }
#pragma warning restore CA2255

        internal static void Tick()
        {
            float dt = Time.deltaTime;
            foreach (Animation a in Registry<Animation>.Live()) if (a.enabled) a.Advance(dt);
            foreach (Animator a in Registry<Animator>.Live()) if (a.enabled) a.Advance(dt);
            foreach (ParticleSystem p in Registry<ParticleSystem>.Live()) p.Advance(dt);
            foreach (AudioSource s in Registry<AudioSource>.Live()) if (s.enabled) s.Advance(dt);
        }
    }
}
