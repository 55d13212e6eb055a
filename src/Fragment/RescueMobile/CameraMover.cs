using UnityEngine;
using Holoville.HOTween;

namespace Fragment.RescueMobile
{
    /// <summary>
    /// Moves the camera to a position transform or a position and rotation
    /// </summary>
    public class CameraMover : MonoBehaviour
    {
        #region Public variables
        public float moveDuration = 1.0f;
        public EaseType easing = EaseType.Linear;
        #endregion

        #region Private variables
        private Vector3 _defaultPosition;
        private Quaternion _defaultRotation;
        #endregion

        #region Unity event functions
        /// <summary>
        /// Called when script is loaded for the first time
        /// </summary>
        void Awake()
        {
            StoreDefaultPosition();
        }
        #endregion

        #region Properties
        public bool IsInDefaultPosition { get; private set; }
        public bool IsMoving
        {
            get
            {
                // True while any HOTween tween is running on this transform, including ones
                // started elsewhere.
                return HOTween.IsTweening(transform);
            }
        }
        #endregion

        #region Main methods
        /// <summary>
        /// Stores the default camera position. For use when camera is placed in position wanted
        /// </summary>
        public void StoreDefaultPosition()
        {
            IsInDefaultPosition = true;
            // Stores the local position and local rotation, which ResetPosition tweens as
            // local values.
            _defaultPosition = transform.localPosition;
            _defaultRotation = transform.localRotation;
        }

        /// <summary>
        /// Moves the camera to position.
        /// </summary>
        /// <param name="target">Target.</param>
        public void MoveToPosition(Transform target)
        {
            MoveToPosition(target.position, target.rotation);
        }

        /// <summary>
        /// Moves the camera to position and rotation.
        /// </summary>
        /// <param name="position">Position.</param>
        /// <param name="rotation">Rotation.</param>
        public void MoveToPosition(Vector3 position, Quaternion rotation)
        {
            HOTween.To(transform, moveDuration, new TweenParms().Prop("position", position).Prop("rotation", rotation).Ease(easing));
            // Set right away, before the tween ends.
            IsInDefaultPosition = false;
        }

        /// <summary>
        /// Moves to local position.
        /// </summary>
        /// <param name="position">Position.</param>
        /// <param name="rotation">Rotation.</param>
        public void MoveToLocalPosition(Vector3 position, Quaternion rotation)
        {
            HOTween.To(transform, moveDuration, new TweenParms().Prop("localPosition", position).Prop("localRotation", rotation).Ease(easing));
            IsInDefaultPosition = false;
        }

        /// <summary>
        /// If the camera holder has been moved, reset it back to its last stored position
        /// </summary>
        /// <returns>The move duration time</returns>
        public float ResetPosition()
        {
            if (IsInDefaultPosition)
            {
                return 0f;
            }
            // This tween only supplies the completion callback; the one started next on the same
            // properties then also runs toward the same target.
            HOTween.To(transform, moveDuration, new TweenParms().Prop("localPosition", _defaultPosition).Prop("localRotation", _defaultRotation).Ease(easing).OnComplete(PositionResetDone));
            MoveToLocalPosition(_defaultPosition, _defaultRotation);
            return moveDuration;
        }
        
        void PositionResetDone()
        {
            IsInDefaultPosition = true;
        }
        #endregion
    }
}
