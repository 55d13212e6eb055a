/*
 * Base for components that trigger an effect through a single Play call.
 */
using UnityEngine;

namespace Fragment.RescueMobile
{
    public abstract class EffectBehaviour : MonoBehaviour
    {
        #region Methods

        public abstract void Play();

        #endregion
    }
}
