/*
 * Plays an audio clip a set number of seconds after Play is called.
 */
using UnityEngine;
using Fragment.RescueMobile.Audio;

namespace Fragment
{
    public class DelayedAudioEffect : Fragment.RescueMobile.EffectBehaviour
    {
        #region Fields

        public AudioBase sfx;

        public float delay;

        #endregion

        #region Methods

        public override void Play()
        {
            // Invoke calls PlayClip by name after delay seconds, and each Play call schedules its
            // own call.
            Invoke("PlayClip", delay);

        }

        private void PlayClip()
        {
            sfx.PlayBaseSound();
        }

        #endregion
    }
}
