/*
 * Plays a command-accepted line: after base setup, Start picks one of the assigned clips at
 * random, and PlayCommandAccepted plays that same clip every time.
 */
using UnityEngine;

namespace Fragment.RescueMobile.Audio
{
    public class FireFighter_audio : AudioBase
    {
        public AudioClip[] commandAcceptedClips;

        protected override void Start()
        {
            base.Start();
            if (MySource != null) MySource.clip = commandAcceptedClips[Random.Range(0, commandAcceptedClips.Length)];
        }

        public void PlayCommandAccepted()
        {
            MySource.Play();
        }
    }
}
