/*
 * Moves its GameObject along an IPath using a paused, speed-based, linear HOTween tween of
 * transform.position through the path's node positions. Assigning Path first discards the previous
 * tween and path. It then stores the new path, tags the path's GameObject with the owning unit
 * when both exist, and builds the tween; StartMoving plays it. Pausing, stopping, completion and
 * clearing CanMove all end in Status assignments, and each assignment raises StatusChanged.
 * Separately, FixedUpdate advances the path's current node whenever the object is within 0.5 units
 * of it.
 */
using System;
using Fragment.RescueMobile.Pathing;
using Holoville.HOTween;
using UnityEngine;

namespace Fragment.RescueMobile.AI
{
    /// <summary>
    /// Hot tween path follower. Makes use of HOTween library to move object
    /// on the route via HOTween user-defined path.
    /// </summary>
    public class HOTweenPathFollower : MonoBehaviour, IPathFollower
    {
        /// <summary>
        /// Assigning a path discards any path held before, so a follower owns at most one path at a
        /// time.
        /// </summary>
        private IPath _currentPath;
        /// <summary>
        /// Tween built from the current path. It is null when there is no path or the path had no
        /// nodes, and every movement call checks it before use.
        /// </summary>
        private Tweener _tweener;
        /// <summary>
        /// Backing value for Status; the getter replaces it with NoPath whenever no path is held.
        /// </summary>
        private PathFollowerStatus _status;
        /// <summary>
        /// Read only while the tween is being built, so changing it affects only paths assigned
        /// afterwards.
        /// </summary>
        public bool affectRotation = false;
        /// <summary>
        /// Units per second, because the tween is speed based; like affectRotation, it is captured
        /// when Path is assigned.
        /// </summary>
        public float speed = 10f;
        private bool _canMove = true;

        /// <summary>
        /// Is path-follower currently moving
        /// </summary>
        public bool IsMoving
        {
            get { return Status == PathFollowerStatus.Moving; }
        }


        /// <summary>
        /// Clearing this while moving calls StopMoving, which discards the path instead of pausing
        /// it. Setting it back to true does not resume anything.
        /// </summary>
        public virtual bool CanMove
        {
            get { return _canMove; }
            set
            {
                _canMove = value;

                if (!_canMove && IsMoving)
                {
                    StopMoving();
                }
            }
        }

        public PathFollowerStatus Status
        {
            get
            {
                // When no path is held, this writes NoPath into _status without raising
                // StatusChanged.
                if (_currentPath == null)
                {
                    _status = PathFollowerStatus.NoPath;
                }

                return _status;
            }
            // Every assignment raises StatusChanged, even when the value is unchanged.
            private set
            {
                _status = value;
                OnStatusChanged();
            }
        }

        public Vector3 Position
        {
            get { return transform.position; }
        }


        public IPath Path
        {
            get
            {
                return _currentPath;
            }
            // The held path's Discard is called before the new value is stored and prepared;
            // assigning null leaves neither a path nor a tween.
            set
            {
                DiscardPath();
                _currentPath = value;
                ClaimOwnership();
                CreateTweener();
            }
        }
        public event Action<IPathFollower> StatusChanged;

        /// <summary>
        /// Start follower movement
        /// </summary>
        public void StartMoving()
        {
            // Does nothing when there is no tween (no path, or a path with zero nodes) or when
            // CanMove is false; Status keeps its value.
            if (_tweener != null && CanMove)
            {
                _tweener.Play();

                Status = PathFollowerStatus.Moving;
            }
        }

        /// <summary>
        /// Pause movement
        /// </summary>
        public void PauseMoving()
        {
            // With a tween, movement pauses in place and Status becomes Stopped; without one,
            // Status is reported as PathCompleted.
            if (_tweener != null)
            {
                _tweener.Pause();
                Status = PathFollowerStatus.Stopped;
            }
            else
            {
                Status = PathFollowerStatus.PathCompleted;
            }
        }

        /// <summary>
        /// Stop movement and discard current path
        /// </summary>
        public void StopMoving()
        {
            // The tween is killed and the path discarded before the status is raised. Because of
            // this, anything reading Status afterwards, including StatusChanged handlers, gets
            // NoPath.
            DiscardPath();

            Status = PathFollowerStatus.PathCompleted;
        }

        protected virtual void FixedUpdate()
        {
            // Runs every physics step against the path's next node rather than against tween
            // progress; within 0.5 units, the path moves its cursor on by one node.
            if (Path != null && 0.5f >= Vector3.Distance(Position, Path.NextNode))
            {
                Path.NodeReached();
            }
        }

        /// <summary>
        /// Marks the path's GameObject with this unit as owner by adding a UnitSpecificGameObject
        /// component.
        /// </summary>
        private void ClaimOwnership()
        {
            UnitAI unitAI = GetComponent<UnitAI>();
            var goContainer = _currentPath as IHasGameObject;
            if (goContainer == null || unitAI == null)
            {
                return; //cannot set the current unit as owner of the path, because path has no corresponding GameObject
            }
            UnitSpecificGameObject specific = goContainer.GameObject.AddComponent<UnitSpecificGameObject>();
            specific.Owner = unitAI.Unit;
        }


        private void CreateTweener()
        {
            // A missing or empty path leaves _tweener null, which makes StartMoving do nothing.
            if (_currentPath == null || _currentPath.NumberOfNodes == 0)
            {
                return;
            }

            var plug = new Holoville.HOTween.Plugins.PlugVector3Path(_currentPath.Nodes, PathType.Linear);

            if (affectRotation)
            {
                plug.OrientToPath(Axis.X | Axis.Z);
            }

            //position is a tween property to make path follower object follow the defined path
            //speed based tween is set
            var tweenParms = new TweenParms().
                Prop("position", plug).
                Ease(EaseType.Linear).
                SpeedBased().Pause().OnComplete(OnPathCompleted);

            // Created paused. Because the tween is SpeedBased, the second argument is a speed
            // rather than a duration, so a 20-unit path at speed 10 takes about 2 seconds.
            _tweener = HOTween.To(transform, speed, tweenParms);
        }


        private void OnPathCompleted()
        {
            // Tween completion clears both the tween and the path, then reports PathCompleted.
            DiscardPath();
            Status = PathFollowerStatus.PathCompleted;
        }


        private void OnStatusChanged()
        {
            if (StatusChanged != null)
            {
                StatusChanged(this);
            }
        }


        private void DiscardTweener()
        {
            if (_tweener != null)
            {
                // Clearing the reference makes StartMoving and PauseMoving treat the follower as
                // having nothing to play.
                _tweener.Kill();
                _tweener = null;
            }
        }


        private void DiscardPath()
        {
            // The tween goes first so it stops driving the transform before the path's own Discard
            // runs.
            DiscardTweener();

            if (_currentPath != null)
            {
                _currentPath.Discard();
                _currentPath = null;
            }
        }
    }
}
