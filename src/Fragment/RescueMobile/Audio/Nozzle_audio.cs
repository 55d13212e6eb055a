/*
 * Adds play and stop calls for the nozzle sound on top of the shared AudioBase setup.
 */
using UnityEngine;

namespace Fragment.RescueMobile.Audio
{
    public class Nozzle_audio : AudioBase
    {
        protected override void Start()
        {
            base.Start();
        }

        public void PlayNozzleSound()
        {
            MySource.Play();
        }

        public void StopNozzleSound()
        {
            MySource.Stop();
        }
    }
}
