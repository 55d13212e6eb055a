using System;
using System.Collections.Generic;
using Fragment.RescueMobile.AI;
using Fragment.RescueMobile.CarrySystem;
using Fragment.Utility;
using UnityEngine;

namespace Fragment.RescueMobile.Interaction
{
    /// <summary>
    /// Base for a context action a unit can run on nearby targets. Targets are gathered by
    /// AddTarget, and RecheckTargets turns their validity into HasValidTarget and the StatusChanged
    /// event.
    /// </summary>
    public abstract class PerformableAction
    {
        /// <summary>
        /// Walls, doors and dynamic obstacles block line of sight unless a subclass overrides
        /// BlockingLayers.
        /// </summary>
        private readonly LayerMask _blockingLayers = LayerTools.CreateMask(Layer.Wall, Layer.Door,
                                                                           Layer.DynamicObstacle);

        private readonly List<Transform> _targets = new List<Transform>();

        private Transform _selectorTransform;

        private ActionPerformer _performer;

        private bool _hasValidTarget;

        protected PerformableAction(ActionPerformer performer)
        {
            // Set through the property so the selector transform is cached. IsValidTarget measures
            // range from it.
            Performer = performer;

            Carrier = performer.GetComponent<ObjectCarrier>();

            AI = performer.GetComponent<UnitAI>();
        }

        public abstract string Description { get; }

        public abstract float PerformRadius { get; }

        public abstract void Perform();

        public event Action<PerformableAction> StatusChanged;

        protected virtual LayerMask BlockingLayers
        {
            get
            {
                return _blockingLayers;
            }
        }

        public virtual bool IsObjectiveAction
        {
            get { return false; }
        }

        protected virtual bool RequiresLineOfSight
        {
            get { return true; }
        }

        public virtual string ButtonPrefabPath
        {
            get {return "Prefabs/GUI/ActionButtons/" + GetType().Name;}
        }

        public virtual bool ShowRange
        {
            get { return false; }
        }

        /// <summary>
        ///     Gets a value indicating whether [can be performed].
        /// </summary>
        /// <value><c>true</c> if [can be performed]; otherwise, <c>false</c>.</value>
        public virtual bool CanBePerformed
        {
            // Needs a performer that is not busy and a valid target found by the last
            // RecheckTargets. It does not recheck the targets itself.
            get { return _performer != null && !_performer.IsBusy && HasValidTarget; }
        }

        /// <summary>
        ///     Indicates whether the action should automatically be performed once it can be performed.
        /// </summary>
        public virtual bool AutoPerform
        {
            get { return false; }
        }

        public virtual bool HasValidTarget
        {
            get { return _hasValidTarget; }
            private set
            {
                // StatusChanged is raised only when the value flips, so rechecking every frame
                // does not spam listeners.
                if(_hasValidTarget != value)
                {
                    _hasValidTarget = value;
                    OnStatusChanged();
                }
            }
        }

        public virtual bool HideCursor
        {
            get { return false; }
        }

        protected IEnumerable<Transform> PotentialTargets
        {
            get { return _targets; }
        }

        public ActionPerformer Performer
        {
            get { return _performer; }
            protected set
            {
                _performer = value;

                // A null performer leaves the previous selector transform cached.
                if(value != null) _selectorTransform = value.ActionSelector.transform;
            }
        }

        /// <summary>
        /// Builds a new list on each read, so callers may keep or change it.
        /// </summary>
        protected IEnumerable<Transform> ValidTargetsByDistance
        {
            get
            {
                Vector3 performerPos = Performer.transform.position;

                var targetsInRange = new List<Transform>();
                foreach(Transform target in _targets)
                {
                    if(!IsValidTarget(target)) continue;

                    targetsInRange.Add(target);
                }

                // The comparer never returns 0, so equal distances sort in an unstable order.
                targetsInRange.Sort((t1, t2) => Vector3.Distance(performerPos, t1.position) < Vector3.Distance(performerPos, t2.position) ? -1 : 1);

                return targetsInRange;
            }
        }
        protected UnitAI AI { get; set; }

        protected ObjectCarrier Carrier { get; set; }

        /// <summary>
        ///     Adds a target that this action can be performed on.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <returns>True if the target was valid and added.</returns>
        public virtual bool AddTarget(GameObject target)
        {
            if(!IsPotentialTarget(target)) return false;

            _targets.Add(target.transform);
            return true;
        }

        /// <summary>
        ///     Removes a target that this action can be performed on.
        /// </summary>
        /// <param name="target">The target.</param>
        public void RemoveTarget(GameObject target)
        {
            _targets.Remove(target.transform);
        }

        /// <summary>
        ///     Clears all targets that this action can use.
        /// </summary>
        public void ClearTargets()
        {
            _targets.Clear();
        }

        /// <summary>
        /// Stops at the first valid target. Destroyed targets stay in the list and are skipped
        /// here.
        /// </summary>
        public virtual void RecheckTargets()
        {
            foreach(Transform target in _targets)
            {
                if(target == null) continue;

                if(IsValidTarget(target))
                {
                    HasValidTarget = true;
                    return;
                }
            }

            HasValidTarget = false;
        }


        protected virtual void OnStatusChanged()
        {
            if(StatusChanged != null) StatusChanged(this);
        }

        /// <summary>
        /// Returns null when no target is valid, not only when the list is empty.
        /// </summary>
        protected Transform ClosestTarget
        {
            get
            {
                if(_targets.Count == 0) return null;

                Vector3 performerPos = Performer.transform.position;
                float closestDistance = Mathf.Infinity;
                Transform closestTarget = null;
                foreach(Transform target in _targets)
                {
                    if(!IsValidTarget(target)) continue;

                    float distance = Vector3.Distance(performerPos, target.position);
                    if(distance < closestDistance)
                    {
                        closestDistance = distance;
                        closestTarget = target;
                    }
                }

                return closestTarget;
            }
        }

        /// <summary>
        ///     Checks whether the target is valid to be interacted with.
        /// </summary>
        /// <param name="target">The target to be checked</param>
        /// <returns>True if the target is valid to be interacted with.</returns>
        protected virtual bool IsValidTarget(Transform target)
        {
            // Destroyed Unity objects compare equal to null, so removed targets fail here.
            if(target == null) return false;

            var movementTargetReference = target.GetComponent <MovementTargetReference>();

            // A moving target is refused until its movement target reports it is moving slowly
            // enough.
            if (movementTargetReference != null &&
                movementTargetReference.MovementTarget != null &&
                    !movementTargetReference.MovementTarget.IsMovingSlowlyEnough)
            {
                return false;
            }

            if (target.parent != null &&
                target.parent.GetComponent <FollowMovementTarget>() != null)
            {
                if (!target.parent.GetComponent <FollowMovementTarget>().IsMovingSlowlyEnough) return false;
            }

            // Range is measured from the action selector, not from the performer's position. The
            // distance must be strictly less than PerformRadius.
            return Vector3.Distance(_selectorTransform.position, target.position) < PerformRadius &&
                   (!RequiresLineOfSight || !IsPathBlocked(target));
        }

        /// <summary>
        ///     Indicates whether an object should be added as a target for this action.
        /// </summary>
        /// <param name="target">The game object that should be checked as a target</param>
        /// <returns>True if the object should be interacted with from the current controlled object.</returns>
        public virtual bool IsPotentialTarget(GameObject target)
        {
            return true;
        }

        /// <summary>
        ///     Checks whether the target is blocked from the action selector.
        /// </summary>
        /// <param name="target">The target to be checked.</param>
        /// <returns>True if the target is blocked.</returns>
        protected bool IsPathBlocked(Transform target)
        {
            RaycastHit hit;
            if(Physics.Linecast(Performer.ActionSelector.transform.position, target.position, out hit, BlockingLayers))
            {
                // A hit on the target itself, or on a direct child of it, does not count as
                // blocking.
                return hit.collider.gameObject != target.gameObject && hit.collider.transform.parent != target;
            }

            return false;
        }
    }
}
