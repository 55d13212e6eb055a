/*
 * Pans a camera across the ground from drag gestures, adds decaying flick momentum after release,
 * clamps the camera inside a box collider's bounds shifted by a tilt-based offset, and glides it
 * to center a selected unit or a requested point. HandleDragEvent receives drags from the static
 * GestureEvents.OnDrag or through HandleGesture and stores the gesture while it is in progress.
 * Update turns the stored gesture's per-frame delta into _targetPosition, decays the momentum and
 * writes the clamped target to the transform. Selection changes and LookTo start a HOTween glide
 * and set skipUpdate, so Update leaves the transform to the tween until TweenCompleted syncs the
 * target again. ApplyViewportMove queues a one-shot direct move, which Update applies before any
 * drag work.
 */
using Assets.Plugins.FingerGestures.Scripts.Base;
using Fragment.Utility;
using Holoville.HOTween;
using UnityEngine;

namespace Fragment.Mobile.Input
{
    public class CameraDragPan : MonoBehaviour, IGestureHandler<DragGesture>, IDragHandler
    {
        // constant: square root of 2 = 1.414214
        const float _sqrtTwo = 1.414214F;

        /// <summary>
        /// Restricts viewing inside a box collider's bounds.
        /// </summary>
        public BoxCollider moveArea;

        /// <summary>
        /// Decay rate of flick momentum. Update lerps the momentum toward zero by
        /// Time.deltaTime*damp each frame, so at 60 fps with damp 6 it loses about 10% per frame.
        /// </summary>
        public float damp = 6;
        /// <summary>
        /// Fraction of the gap between target and actual position that becomes momentum when a drag
        /// ends.
        /// </summary>
        public float flickSpeed = 0.4F;

        Vector3 _direction = Vector3.zero;
        /// <summary>
        /// Momentum added to _targetPosition every frame until it decays to near zero.
        /// </summary>
        Vector3 _additionVector = Vector3.zero;

        float _sensitivityX;
        float _sensitivityY;
        Transform _cachedTransform = null;
        /// <summary>
        /// Drags and momentum accumulate here, and Update copies it (clamped) to the transform each
        /// frame. Code that moves the transform directly must also set it, as TeleportTo does, or
        /// the camera snaps back on the next Update.
        /// </summary>
        Vector3 _targetPosition = Vector3.zero;
        /// <summary>
        /// Holds a drag only while it is in progress; HandleDragEvent sets it to null when the drag
        /// ends or fails.
        /// </summary>
        DragGesture _dragGesture;

        /// <summary>
        /// World point the next glide centers on, taken from the selected unit or from LookTo.
        /// </summary>
        Vector3 currentSelectedUnitPosition = Vector3.zero;

        Tweener toUnitPosTweener;
        /// <summary>
        /// True while a glide tween runs. It blocks Update and any new selection glide, so a queued
        /// viewport move also waits until the glide finishes.
        /// </summary>
        bool skipUpdate = false;
        /// <summary>
        /// Marks a glide started by LookTo, so TweenCompleted does not follow it with a glide back
        /// to the selected unit.
        /// </summary>
        bool moveToCalled = false;

        // helper properties
        Vector3 AxisRight
        {
            // Camera right flattened onto the XZ plane and normalized, so sideways panning never
            // changes height, whatever the tilt.
            get
            {
                Vector3 right = _cachedTransform.right;
                return new Vector3(right.x, 0, right.z).normalized;
            }
        }

        Vector3 AxisForward
        {
            // Uses up rather than forward: for a camera tilted toward the ground, the horizontal
            // part of up points ahead along the ground, even when looking straight down. A level
            // camera has a vertical up, which gives a zero vector, so vertical drags would not
            // move it.
            get
            {
                Vector3 up = _cachedTransform.up;
                return new Vector3(up.x, 0, up.z).normalized;
            }
        }

        /// <summary>
        /// Cached offset. It is computed once, on the first use with a move area, and is not
        /// recomputed when the camera rotates later.
        /// </summary>
        Vector3? _allowedOffset = null;

        // computes the allowed move offset and store it into _allowedOffset
        Vector3 AllowedOffset
        {
            get
            {
                if (_allowedOffset != null)
                {
                    return _allowedOffset.Value;
                }

                // if no move area is setup, everything is allowed
                if (!moveArea)
                {
                    return Vector3.zero;
                }

                // Backward view direction flattened onto the ground plane.
                Vector3 direction = -_cachedTransform.forward;
                direction.y = 0;

                // cache the result
                _allowedOffset = direction.normalized * _cachedTransform.rotation.eulerAngles.x * _sqrtTwo;

                return _allowedOffset.Value;
            }
        }

        #region MonoBehaviour Methods
        protected virtual void Awake()
        {
            _cachedTransform = transform;

            // HOTween must be initialized before Unit_SelectionChanged and LookTo create tweens.
            HOTween.Init();
        }

        // Use this for initialization
        protected virtual void Start()
        {
            // Starts the target at the current position so the first Update does not pull the
            // camera toward the origin.
            _targetPosition = _cachedTransform.position;

            // OnEnable also registers. RegisterEventHandlers unsubscribes first, so the two calls
            // at startup leave a single subscription.
            RegisterEventHandlers();
        }

        protected virtual void OnEnable()
        {
            RegisterEventHandlers();
        }

        protected virtual void OnDisable()
        {
            UnregisterEventHandlers();

            // Kills a running glide and clears both flags, so Update is not left blocked by
            // skipUpdate after the component is enabled again.
            if (toUnitPosTweener != null)
            {
                skipUpdate = false;
                moveToCalled = false;

                toUnitPosTweener.Kill();
            }
        }

        protected virtual void OnDestroy()
        {
            UnregisterEventHandlers();
        }

        // Update is called once per frame, update position.
        protected virtual void Update()
        {
            // Panning, momentum and queued moves all freeze while the game is paused with
            // timeScale 0.
            if (skipUpdate == false && Time.timeScale > 0)
            {
                // A viewport move goes straight to the transform, resyncs the target, and returns
                // early, so drag and momentum processing are skipped for that frame.
                if (_doViewPortMove)
                {
                    var movement = AxisForward * _viewPortMove.y + AxisRight * _viewPortMove.x;
                    _cachedTransform.position = ConstrainToMoveArea(_cachedTransform.position + movement);
                    _doViewPortMove = false;
                    _targetPosition = _cachedTransform.position;
                    return;
                }

                if (_dragGesture != null)
                {
                    if (_dragGesture.DeltaMove.SqrMagnitude() > 0)
                    {
                        // World units per screen pixel for an orthographic camera. Example:
                        // orthographicSize 10, aspect 16/9 and width 1920 give 35.56/1920 ≈ 0.0185
                        // horizontally. At height 1080, the vertical value is 20/1080*1.414 ≈
                        // 0.0262.
                        _sensitivityX = camera.orthographicSize * 2 * camera.aspect / Screen.width;
                        _sensitivityY = camera.orthographicSize * 2 / Screen.height * _sqrtTwo;

                        var sensitivity = new Vector2(_sensitivityX * _dragGesture.DeltaMove.x, _sensitivityY * _dragGesture.DeltaMove.y);
                        var movement = sensitivity.x * AxisRight + sensitivity.y * AxisForward;

                        // Subtracted so the ground follows the finger: dragging right moves the
                        // camera left.
                        _targetPosition -= movement;
                    }

                    // Normally reached only during the immediate Update call that HandleDragEvent
                    // makes before it clears the stored gesture. The gap is then this frame's drag
                    // step. Example: gap (2,0,0) with flickSpeed 0.4 gives momentum (0.8,0,0),
                    // which then decays.
                    if (_dragGesture.State == GestureRecognitionState.Ended)
                    {
                        _direction = _targetPosition - _cachedTransform.position;
                        _additionVector = _direction * flickSpeed;
                    }
                }

                _additionVector = Vector3.Lerp(_additionVector, Vector3.zero, Time.deltaTime*damp);
                _targetPosition += _additionVector;


                // restrict the position to the move area
                _targetPosition = ConstrainToMoveArea(_targetPosition);

                // The transform follows the target at once; the only smoothing comes from the
                // decaying momentum.
                _cachedTransform.position = ConstrainToMoveArea(_targetPosition);
            }
        }
        #endregion MonoBehaviour Methods

        #region EventHandlers

        void RegisterEventHandlers()
        {
            // Unsubscribing first keeps Start and OnEnable from adding duplicate handlers.
            UnregisterEventHandlers();

            GestureEvents.OnDrag += HandleDragEvent;
            Unit.SelectionChangedFromTroopCard += Unit_SelectionChanged;

        }

        private void UnregisterEventHandlers()
        {
            GestureEvents.OnDrag -= HandleDragEvent;

            Unit.SelectionChangedFromTroopCard -= Unit_SelectionChanged;
        }

        private void Unit_SelectionChanged()
        {
            Unit_SelectionChanged(false);
        }

        /// <summary>
        /// Sphere-casts from the viewport center (radius 10, range 150, floor layer only) to find
        /// the ground point under the screen center, then tweens the camera horizontally by the
        /// offset from that point to currentSelectedUnitPosition. With skipTargetCheck true, the
        /// position set by LookTo is kept instead of being read from the selected unit. Nothing
        /// happens while a glide runs or when the cast misses.
        /// </summary>
        private void Unit_SelectionChanged(bool skipTargetCheck)
        {
            if (skipUpdate == false)
            {
                RaycastHit hit;
                
                var ray = camera.ViewportPointToRay (new Vector3 (.5F, .5F, 1));
                var hitSomething = Physics.SphereCast(ray, 10f, out hit, 150, (int)LayerTools.CreateMask(Utility.Layer.Floor));

                if (hitSomething)
                {
                    if (skipTargetCheck == false && Unit.SelectedUnit != null)
                    {
                        var staff = Unit.SelectedUnit as Staff;

                        Vector3 unitPos = Vector3.zero;

                        if (staff != null)
                        {
                            // A staff member inside a vehicle is tracked by the vehicle's
                            // position.
                            if (staff.IsInVehicle)
                                unitPos = staff.AssociatedVehicle.Position;
                            else
                                unitPos = staff.Position;
                        }
                        else
                            unitPos = Unit.SelectedUnit.Position;
                        currentSelectedUnitPosition = unitPos;
                    }
                    // Example: ground hit (10,0,20) and unit (15,0,18) give diff (5,0,-2). The
                    // camera moves +5 in x and -2 in z and keeps its height.
                    var diffVec = currentSelectedUnitPosition - hit.point;
                    var targetPos = new Vector3(transform.position.x + diffVec.x,
                                                transform.position.y,
                                                transform.position.z + diffVec.z);
                    // Set before the tween starts, so Update stops writing the transform while
                    // HOTween drives it.
                    skipUpdate = true;
                    toUnitPosTweener = HOTween.To(gameObject.transform, 0.5F,
                                                new TweenParms().Prop("position", targetPos, false)
                                                .OnComplete(TweenCompleted).Ease(EaseType.EaseInOutQuad));
                }
            }
        }

        private void TweenCompleted()
        {
            // Syncs _targetPosition to where the tween ended. Without this, the next Update would
            // snap the camera back to the pre-glide target.
            TeleportTo(gameObject.transform.position);
            skipUpdate = false;

            // If the selected unit has moved since the glide began, glide again to follow it.
            // Glides started by LookTo are excluded.
            if (Unit.SelectedUnit != null
                && Unit.SelectedUnit.RelatedObject != null
                && currentSelectedUnitPosition != Unit.SelectedUnit.RelatedObject.transform.position
                   && !moveToCalled)
            {
                Unit_SelectionChanged();
            }
            // Reset, so the next glide follows the selection by default.
            moveToCalled = false;
        }

        private void HandleDragEvent(DragGesture gesture)
        {
            bool droppedOrFailed = (gesture.State == GestureRecognitionState.Ended || gesture.State == GestureRecognitionState.Failed);
            if (droppedOrFailed && enabled)
            {
                    // instant gesture response, as if it wasn't queued in the input manager's update loop
                    // this avoids a tiny one frame delay with mouse inputs
                Update();
            }

            // store the gesture for a subsequent update only if it's still in progress
            _dragGesture = droppedOrFailed ? null : gesture;
        }

        #endregion EventHandlers

        #region API
        /// <summary>
        /// Restricts movement to the configured pan plane.
        /// </summary>
        /// <param name="p">The vector describing a desired position.</param>
        public Vector3 ConstrainToPanningPlane(Vector3 p)
        {
            // Keeps the camera's current height and takes only x and z from the requested point.
            return new Vector3(p.x, _cachedTransform.position.y, p.z);
        }

        /// <summary>
        /// Teleports the camera to the specified position in world space.
        /// </summary>
        /// <param name="worldPos">The new position in world space.</param>
        public void TeleportTo(Vector3 worldPos)
        {
            // Moves at once and syncs the target, so Update does not pull the camera back.
            _cachedTransform.position = _targetPosition = ConstrainToPanningPlane(worldPos);
        }

        /// <summary>
        /// Flies to the specified position in world space.
        /// </summary>
        /// <param name="worldPos">The new position in world space.</param>
        public void FlyTo(Vector3 worldPos)
        {
            // Only the target changes. The next Update copies it, clamped to the move area,
            // straight to the transform.
            _targetPosition = ConstrainToPanningPlane(worldPos);
        }

        /// <summary>
        /// Glides so worldPos ends up under the screen center. The call does nothing while overview
        /// mode is on.
        /// </summary>
        public void LookTo(Vector3 worldPos)
        {
            if (!OverviewMode.overviewEnabled)
            {
                // A running glide is stopped so the requested point takes over from here.
                if (skipUpdate && toUnitPosTweener != null)
                {
                    toUnitPosTweener.Kill();
                    TeleportTo(_cachedTransform.position);
                    skipUpdate = false;
                }

                // Stored before calling Unit_SelectionChanged(true), which skips the selected-unit
                // lookup that would overwrite it.
                currentSelectedUnitPosition = worldPos;
                moveToCalled = true;

                Unit_SelectionChanged(true);
            }
        }

        /// <summary>
        /// Restrict camera position to move area
        /// </summary>
        public Vector3 ConstrainToMoveArea(Vector3 p)
        {

            if (moveArea)
            {
                // The clamp box is the collider's world bounds shifted by AllowedOffset. Only x
                // and z are clamped; height passes through.
                Vector3 offset = AllowedOffset;

                Vector3 min = moveArea.bounds.min + offset;
                Vector3 max = moveArea.bounds.max + offset;

                p.x = Mathf.Clamp(p.x, min.x, max.x);
                p.z = Mathf.Clamp(p.z, min.z, max.z);
            }

            return p;
        }
        #endregion API
        #region IGestureHandler interface


        public void HandleGesture(DragGesture gesture)
        {
            HandleDragEvent(gesture);
        }

        #endregion

        #region IDragHandler implementation
        /// <summary>
        /// Pending viewport move, consumed and cleared by the next Update that runs.
        /// </summary>
        private bool _doViewPortMove = false;
        private Vector2 _viewPortMove = new Vector2();


        /// <summary>
        /// move.x is applied along AxisRight and move.y along AxisForward, in world units, once. A
        /// second call before Update replaces the first.
        /// </summary>
        public void ApplyViewportMove(Vector2 move)
        {
            _viewPortMove = move;
            _doViewPortMove = true;
        }
        #endregion
    }
}
