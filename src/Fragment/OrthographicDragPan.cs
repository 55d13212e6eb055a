/*
 * Pans a camera rig across a horizontal plane, driven by drag gestures or by direct move requests.
 * Each request only changes a target position. The IdealPos setter pins that target to the rig's
 * current height and clamps it into the optional move area box. Update then eases the real
 * transform toward the target each frame. Drag deltas arrive in screen pixels and are converted to
 * world units using the orthographic size of the camera found among the children in Awake.
 */
using UnityEngine;
using Fragment.Mobile.Input;

namespace Fragment
{
    public class OrthographicDragPan : MonoBehaviour, IGestureHandler<DragGesture>, ICameraMover, IDragHandler
    {
        #region Private variables
        private Transform _cachedTransform;
        /// <summary>
        /// Target that Update eases toward; it is written only through IdealPos, so it always
        /// passes the height and move area constraints.
        /// </summary>
        private Vector3 _idealPos;
        private Camera _camera;
        #endregion

        #region Inspector variables
        public BoxCollider moveArea;
        public float smoothSpeed = 10f;
        public bool restrictYCoordinate = false;
        #endregion

        #region Unity event functions
        protected virtual void Awake()
        {
            _cachedTransform = transform;
            // Seeding the target with the current position keeps the rig still on the first
            // Update.
            IdealPos = _cachedTransform.position;

            _camera = GetComponentInChildren<Camera>();
            if (_camera == null)
            {
                Debug.LogError("No camera component found in children", this);
            }
        }

        protected virtual void Update()
        {
            // Returning early once the rig sits on the target avoids writing the position every
            // frame after it has settled.
            if (IdealPos == _cachedTransform.position)
                return;

            if (smoothSpeed > 0f)
            {
                // Each frame moves a fixed fraction of the remaining distance, so the rig slows as
                // it nears the target; with smoothSpeed 10 at 60 frames per second that fraction
                // is about 0.17. A smoothSpeed of zero or below snaps straight to the target
                // instead.
                _cachedTransform.position = Vector3.Lerp(_cachedTransform.position, IdealPos,
                    Time.deltaTime * smoothSpeed);
            }
            else
            {
                _cachedTransform.position = IdealPos;
            }
        }
        #endregion

        #region Properties
        Vector3 IdealPos
        {
            get
            {
                return _idealPos;
            }
            set
            {
                // The height is fixed first and x and z are clamped after; with
                // restrictYCoordinate the fixed height is also clamped to the box.
                _idealPos = ConstrainToMoveArea(ConstrainToPanningPlane(value));
            }
        }

        Vector3 AxisRight
        {
            get
            {
                Vector3 right = _cachedTransform.right;
                // Zeroing y before normalizing keeps the pan on the ground plane even when the rig
                // is tilted.
                return new Vector3(right.x, 0, right.z).normalized;
            }
        }

        Vector3 AxisForward
        {
            get
            {
                Vector3 up = _cachedTransform.up;
                // The transform's up axis, flattened, serves as the pan direction for vertical
                // drags, so dragging up or down the screen moves along the ground direction of the
                // view's up.
                return new Vector3(up.x, 0, up.z).normalized;
            }
        }
        #endregion

        #region Main methods
        Vector3 ConstrainToPanningPlane(Vector3 p)
        {
            return new Vector3(p.x, _cachedTransform.position.y, p.z);
        }

        Vector3 ConstrainToMoveArea(Vector3 p)
        {
            if (moveArea)
            {
                Vector3 min = moveArea.bounds.min, max = moveArea.bounds.max;
                p.x = Mathf.Clamp(p.x, min.x, max.x);
                p.z = Mathf.Clamp(p.z, min.z, max.z);

                if (restrictYCoordinate)
                    p.y = Mathf.Clamp(p.y, min.y, max.y);
            }

            return p;
        }

        public void MoveTo(Vector3 position)
        {
            IdealPos = position;
        }

        public void MoveTo(Vector3 position, bool instantMove)
        {
            IdealPos = position;

            // Writing the transform directly skips the easing; because IdealPos already matches,
            // the next Update returns early.
            if (instantMove)
                _cachedTransform.position = IdealPos;
        }

        public void Pan(Vector3 delta)
        {
            IdealPos += delta;
        }
        #endregion

        #region Gesture methods
        public void HandleGesture(DragGesture gesture)
        {
            if (gesture.State == Assets.Plugins.FingerGestures.Scripts.Base.GestureRecognitionState.Ended)
                return;
            
            Vector2 delta = gesture.DeltaMove;
            // Scales pixels to world units from the orthographic size; the pan is negated so the
            // view follows the finger.
            Vector3 movement = (delta.x * AxisRight + delta.y * AxisForward) * (2f * _camera.orthographicSize / Screen.height);
            Pan(-movement);
        }
        #endregion
    }
}
