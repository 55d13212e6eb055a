// The game's own carrier-animation contract: the clips a unit plays while it carries an object.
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
