/*
 * Lets a fire engine's ladder reach standing victims. The constructor caches the movement
 * component and the ladder controller from FireEngineObject, and the range is the ladder's
 * MaxRange. A victim qualifies when it is neither carried nor stable, CheckForVictims accepts it,
 * the ladder is idle, the victim is standing and it is within MaxRange of the vehicle's movement
 * target. Perform only deploys the ladder.
 */
using System.Linq;
using Fragment.RescueMobile;
using Fragment.RescueMobile.CarrySystem;
using Fragment.RescueMobile.Interaction;
using Fragment.RescueMobile.AI;
using Fragment.RescueMobile.DragPaths;
using UnityEngine;

namespace Fragment
{
    public class RescueVictimFromAbove : PerformableAction
    {
        private RestrictedMovement _mover;
        private LadderVehicleController _ladderController;

        public RescueVictimFromAbove(ActionPerformer performer) : base(performer)
        {
            _mover = performer.GetComponent<RestrictedMovement>();
            _ladderController = performer.GetComponent<FireEngineObject>().LadderController;
        }

        /// <summary>
        /// Unlike the crane action, this one requires line of sight to the victim.
        /// </summary>
        protected override bool RequiresLineOfSight
        {
            get
            {
                return true;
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
                return _ladderController.MaxRange();
            }
        }
        
        public override void Perform()
        {
            _ladderController.Deploy();
        }
        
        public override string Description {get { return "Save victim from above"; } }
        
        public override string ButtonPrefabPath { get { return "Prefabs/GUI/ActionButtons/RescueAbove"; } }
        
        public override bool IsPotentialTarget(GameObject target)
        {
            VictimObject victim = target.GetComponent<VictimObject>();
            return victim != null && !victim.Victim.IsStable && !victim.IsCarried && _ladderController.CheckForVictims(target.transform);
        }

        protected override bool IsValidTarget(Transform target)
        {
            VictimObject victim = target.GetComponent<VictimObject>();
            // base.IsValidTarget is not called here, so only these conditions and the distance
            // check below decide.
            bool isValid = victim != null && !victim.IsCarried && !victim.Victim.IsStable && _ladderController.CheckForVictims(target) && _ladderController.IsIdle() && victim.isStanding;
            if (isValid)
            {
                FollowMovementTarget follower = _mover.GetComponent<FollowMovementTarget>();
                // Distance is measured from the point the vehicle is heading to: with MaxRange 15,
                // a victim 16 away from that point is rejected. Without a follower or a target,
                // this check is skipped.
                if(follower != null && follower.Target != null && Vector3.Distance(follower.Target.transform.position, target.position) > _ladderController.MaxRange())
                {
                    isValid = false;
                }
            }
            return isValid;
        }

        public override bool CanBePerformed
        {
            // The action is also unavailable while RestrictedMovement blocks all movement.
            get { return base.CanBePerformed && !_mover.BlockAllMovement; }
        }
    }
}
