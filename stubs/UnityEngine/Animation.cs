// Stand-in for Unity's legacy Animation (Animation, AnimationState, AnimationClip, Animator and their enums): playing is held state timed in scaled time; nothing moves.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Clamp = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4
    }

    public class AnimationClip : Object
    {
        /// <summary>Seconds; a blank placeholder clip lasts one second.</summary>
        public float length = 1f;
        public WrapMode wrapMode = WrapMode.Default;
    }

    public class AnimationState
    {
        internal Animation owner;
        private float m_Time;
        private float m_StartTime;
        private float m_Speed = 1f;
        private bool m_Enabled;

        public AnimationClip clip;
        public string name;
        public float weight;
        public int layer;
        public WrapMode wrapMode;

        internal AnimationState CopyFor(Animation newOwner)
        {
            AnimationState copy = (AnimationState)MemberwiseClone();
            copy.owner = newOwner;
            return copy;
        }

        public float length
        {
            get { return (object)clip == null ? 0f : clip.length; }
        }

        internal bool Loops
        {
            get
            {
                WrapMode mode = wrapMode != WrapMode.Default ? wrapMode : (owner == null ? WrapMode.Default : owner.wrapMode);
                return mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever;
            }
        }

        /// <summary>
        /// Unlike Unity, where the engine disables a non-looping state when its clip ends, this
        /// stub ends such states only when Refresh runs. Refresh runs when the Animation is asked
        /// something, such as isPlaying, IsPlaying, the indexer, Play or enumeration. Until then, a
        /// state read straight from a held reference still reports true after its clip has run out.
        /// </summary>
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (value == m_Enabled)
                {
                    return;
                }
                m_Time = time;
                m_StartTime = Time.time;
                m_Enabled = value;
            }
        }

        /// <summary>Seconds into the clip; it runs on while the state is enabled.</summary>
        public float time
        {
            get { return m_Enabled ? m_Time + (Time.time - m_StartTime) * m_Speed : m_Time; }
            set
            {
                m_Time = value;
                m_StartTime = Time.time;
            }
        }

        public float speed
        {
            get { return m_Speed; }
            set
            {
                m_Time = time;
                m_StartTime = Time.time;
                m_Speed = value;
            }
        }

        /// <summary>When an enabled, non-looping state reaches its end (scaled time), or +infinity.</summary>
        internal float EndTime
        {
            get
            {
                if (!m_Enabled || Loops || m_Speed <= 0f)
                {
                    return float.PositiveInfinity;
                }
                return m_StartTime + (length - m_Time) / m_Speed;
            }
        }

        internal void Start()
        {
            m_Time = 0f;
            m_StartTime = Time.time;
            m_Enabled = true;
            weight = 1f;
        }

        internal void Halt()
        {
            m_Enabled = false;
            m_Time = 0f;
            weight = 0f;
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        private List<AnimationState> m_States = new List<AnimationState>();
        // A field-for-field copy (Instantiate) still shares the states: it takes its own copies on first use.
        private Animation m_StatesOwner;
        private List<string> m_Queue = new List<string>();
        private AnimationClip m_Clip;

        public WrapMode wrapMode = WrapMode.Default;

        public Animation()
        {
            m_StatesOwner = this;
        }

        /// <summary>The default clip.</summary>
        public AnimationClip clip
        {
            get { return m_Clip; }
            set
            {
                m_Clip = value;
                if ((object)value != null && FindState(value.name) == null)
                {
                    AddClip(value, value.name);
                }
            }
        }

        public AnimationState this[string name]
        {
            get
            {
                Refresh();
                return FindState(name);
            }
        }

        public bool isPlaying
        {
            get
            {
                Refresh();
                foreach (AnimationState state in m_States)
                {
                    if (state.enabled)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool IsPlaying(string name)
        {
            Refresh();
            AnimationState state = FindState(name);
            return state != null && state.enabled;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            OwnStates();
            m_States.RemoveAll(s => s.name == newName);
            AnimationState state = new AnimationState();
            state.owner = this;
            state.clip = clip;
            state.name = newName;
            state.wrapMode = (object)clip == null ? WrapMode.Default : clip.wrapMode;
            m_States.Add(state);
        }

        public bool Play(string animation)
        {
            return Play(animation, PlayMode.StopSameLayer);
        }

        public bool Play(string animation, PlayMode mode)
        {
            Refresh();
            AnimationState state = FindState(animation);
            if (state == null)
            {
                return false;
            }
            m_Queue.Clear();
            StopOthers(state, mode);
            if (!state.enabled)
            {
                state.Start();
            }
            return true;
        }

        public void CrossFade(string animation)
        {
            Play(animation, PlayMode.StopSameLayer);
        }

        /// <summary>
        /// fadeLength is ignored in this stub. The state starts at once at full weight and the
        /// others in its layer stop at once, whereas Unity blends their weights over fadeLength
        /// seconds.
        /// </summary>
        public void CrossFade(string animation, float fadeLength)
        {
            Play(animation, PlayMode.StopSameLayer);
        }

        public void CrossFade(string animation, float fadeLength, PlayMode mode)
        {
            Play(animation, mode);
        }

        /// <summary>Plays the clip once the others have finished (at once when nothing plays).</summary>
        public AnimationState CrossFadeQueued(string animation)
        {
            return CrossFadeQueued(animation, 0.3f);
        }

        /// <summary>
        /// fadeLength is ignored here as well, so a queued clip starts at full weight once every
        /// other state has stopped.
        /// </summary>
        public AnimationState CrossFadeQueued(string animation, float fadeLength)
        {
            Refresh();
            AnimationState state = FindState(animation);
            if (state == null)
            {
                return null;
            }
            if (!isPlaying)
            {
                Play(animation);
            }
            else
            {
                m_Queue.Add(animation);
            }
            return state;
        }

        public void Stop()
        {
            OwnStates();
            m_Queue.Clear();
            foreach (AnimationState state in m_States)
            {
                state.Halt();
            }
        }

        public IEnumerator GetEnumerator()
        {
            Refresh();
            return m_States.ToArray().GetEnumerator();
        }

        private void OwnStates()
        {
            if (ReferenceEquals(m_StatesOwner, this))
            {
                return;
            }
            List<AnimationState> copies = new List<AnimationState>();
            foreach (AnimationState state in m_States)
            {
                copies.Add(state.CopyFor(this));
            }
            m_States = copies;
            m_Queue = new List<string>(m_Queue);
            m_StatesOwner = this;
        }

        private AnimationState FindState(string name)
        {
            OwnStates();
            foreach (AnimationState state in m_States)
            {
                if (state.name == name)
                {
                    return state;
                }
            }
            if ((object)m_Clip != null && m_Clip.name == name)
            {
                AddClip(m_Clip, name);
                return m_States[m_States.Count - 1];
            }
            return null;
        }

        private void StopOthers(AnimationState keep, PlayMode mode)
        {
            foreach (AnimationState state in m_States)
            {
                if (state != keep && (mode == PlayMode.StopAll || state.layer == keep.layer))
                {
                    state.Halt();
                }
            }
        }

        /// <summary>Ends the states whose clip has run out and starts the queued ones in turn.</summary>
        private void Refresh()
        {
            OwnStates();
            float now = Time.time;
            while (true)
            {
                float lastEnd = float.NegativeInfinity;
                bool anyPlaying = false;
                foreach (AnimationState state in m_States)
                {
                    float end = state.EndTime;
                    if (state.enabled && end <= now)
                    {
                        state.Halt();
                        lastEnd = Math.Max(lastEnd, end);
                    }
                    else if (state.enabled)
                    {
                        anyPlaying = true;
                    }
                }
                if (anyPlaying || m_Queue.Count == 0)
                {
                    return;
                }
                string next = m_Queue[0];
                m_Queue.RemoveAt(0);
                AnimationState nextState = FindState(next);
                if (nextState == null)
                {
                    continue;
                }
                nextState.Start();
                if (!float.IsNegativeInfinity(lastEnd))
                {
                    // It began when the last one ended, not now.
                    nextState.time = (now - lastEnd) * nextState.speed;
                }
            }
        }
    }

    /// <summary>Held only as an inspector field by the game.</summary>
    public class Animator : Behaviour
    {
    }
}
