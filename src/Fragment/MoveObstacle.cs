/*
 * Lets a fire engine use its crane on objects tagged LiftableObject. The constructor caches the
 * movement component and the crane controller from FireEngineObject, so the performer must have
 * both. The range comes from the crane's MaxRange. Perform only deploys the crane and reports a
 * crane support vehicle to MissionController, leaving the actual lifting to the crane controller.
 */
using Fragment.RescueMobile;
using Fragment.RescueMobile.CarrySystem;
using Fragment.RescueMobile.Interaction;
using Fragment.RescueMobile.AI;
using Fragment.RescueMobile.DragPaths;
using UnityEngine;

namespace Fragment
{
    public class MoveObstacle : PerformableAction
    {
        private RestrictedMovement _mover;
        private CraneLiftController _craneController;

        public MoveObstacle(ActionPerformer performer) : base(performer)
        {
            _mover = performer.GetComponent<RestrictedMovement>();
            _craneController = performer.GetComponent<FireEngineObject>().CraneController;
        }

        /// <summary>
        /// Line of sight is not required, so obstacles hidden behind other geometry can still be
        /// targeted.
        /// </summary>
        protected override bool RequiresLineOfSight
        {
            get
            {
                return false;
            }
        }
        
        public override bool ShowRange
        {
            get { return !Mathf.Approximately(PerformRadius, 0); }
        }
        
        public override bool IsObjectiveAction
        {
            get { return true; }
        }

        public override float PerformRadius
        {
            get
            {
                return _craneController.MaxRange();
            }
        }
        
        public override void Perform()
        {
            _craneController.Deploy();
            MonoSingleton<MissionController>.Instance.SupportVehicleDeployed(SupportVehicleDialog.SpecialVehicleType.Crane);
        }
        
        public override string Description {get { return "Move obstacle"; } }
        
        public override string ButtonPrefabPath { get { return "Prefabs/GUI/ActionButtons/MoveObstacle"; } }

        public override bool IsPotentialTarget(GameObject target)
        {
            return target.tag == "LiftableObject";
        }

        protected override bool IsValidTarget(Transform target)
        {
            // The checks short-circuit in order: tag, crane idle, the crane's own target check,
            // then the base checks.
            bool isValid = target.tag == "LiftableObject" && _craneController.IsIdle() && _craneController.IsValidTarget(target) && base.IsValidTarget(target);

            if (isValid)
            {
                // Reach is measured from the position of the FollowMovementTarget's Target, not
                // from the vehicle itself. A target can therefore become invalid as soon as the
                // vehicle is sent somewhere else.
                if (!_craneController.CheckGrabbleReach(_mover.GetComponent<FollowMovementTarget>().Target.transform.position, target.position))
                {
                    isValid = false;
                }
                // An obstacle tied to a fire dependency is valid only when that dependency reports
                // IsMovable; obstacles without one pass.
                if (target.GetComponent<RemovebleObstacleFireDependency>() != null && !target.GetComponent<RemovebleObstacleFireDependency>().IsMovable)
                {
                    isValid = false;
                }
            }

            return isValid;
        }

        public override bool CanBePerformed
        {
            get { return base.CanBePerformed && !_mover.BlockAllMovement; }
        }
    }
}
