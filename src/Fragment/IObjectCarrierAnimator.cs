using UnityEngine;

namespace Fragment
{
    public interface IObjectCarrierAnimator
    {
        AnimationClip MoveAnimation { get; set; }

        AnimationClip IdleAnimation { get; set; }

        /// <summary>
        /// Puts back the unit's own clips once nothing is carried.
        /// </summary>
        void ResetAnimations();
    }
}
