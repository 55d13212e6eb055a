/*
 * Plays several effects as one by calling Play on each entry of effectsToPlay in array order; an
 * empty array plays nothing.
 */
using UnityEngine;

namespace Fragment.RescueMobile
{
    public class CombinedEffect : EffectBehaviour
    {
        #region Fields

        public EffectBehaviour[] effectsToPlay;

        #endregion

        #region Methods

        public override void Play()
        {
            for (int i = 0; i < effectsToPlay.Length; i++)
                effectsToPlay[i].Play();
        }

        #endregion
    }
}
