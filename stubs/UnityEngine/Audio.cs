// Stand-in for Unity's AudioSource and AudioClip: playing is held state timed in real time; no sound.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>Seconds; a blank placeholder clip lasts one second.</summary>
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        private bool m_Playing;
        private float m_StartTime;
        private float m_OneShotEnd = float.NegativeInfinity;

        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public float panLevel = 1f;

        /// <summary>True from Play until Stop, or until a non-looping clip has run out.</summary>
        public bool isPlaying
        {
            get
            {
                float now = Time.unscaledTime;
                if (now < m_OneShotEnd)
                {
                    return true;
                }
                if (!m_Playing || (object)clip == null)
                {
                    return false;
                }
                if (loop)
                {
                    return true;
                }
                float rate = Math.Abs(pitch) > 0f ? Math.Abs(pitch) : 1f;
                return now < m_StartTime + clip.length / rate;
            }
        }

        public void Play()
        {
            PlayDelayed(0f);
        }

        public void PlayDelayed(float delay)
        {
            m_Playing = true;
            m_StartTime = Time.unscaledTime + Math.Max(0f, delay);
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if ((object)clip != null)
            {
                // A one-shot's end here uses the clip length alone and ignores pitch, whereas
                // Unity plays one-shots at the source's pitch, as isPlaying's own timing above
                // already does for the main clip.
                m_OneShotEnd = Math.Max(m_OneShotEnd, Time.unscaledTime + clip.length);
            }
        }

        public void Stop()
        {
            m_Playing = false;
            m_OneShotEnd = float.NegativeInfinity;
        }
    }
}
