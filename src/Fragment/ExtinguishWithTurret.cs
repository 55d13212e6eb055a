/*
 * Defines the vehicle-turret version of extinguishing; the turret and movement component are
 * looked up once in the constructor and reused. The range is the turret's base range scaled by the
 * pump's tankPowerIncrease and the turret power multiplier. Perform queues rotate-and-extinguish
 * pairs for fires, then for flammables, with the turret as the extinguisher, and finally resets
 * the turret. The action is unavailable while the vehicle's movement is fully blocked.
 */
using Fragment.RescueMobile;
using Fragment.RescueMobile.CarrySystem;
using Fragment.RescueMobile.Interaction;
using Fragment.RescueMobile.AI;
using Fragment.RescueMobile.DragPaths;
using Fragment.RescueMobile.FireSimulation;
using UnityEngine;

namespace Fragment
{
    public class ExtinguishWithTurret : PerformableAction
    {
        private TurretObject _turret;
        private RestrictedMovement _mover;

        public ExtinguishWithTurret(ActionPerformer performer) : base(performer)
        {
            // The turret is searched for in the performer's children. If none is found,
            // PerformRadius is 0 and the range ring is hidden.
            _turret = performer.GetComponentInChildren<TurretObject>();
            _mover = performer.GetComponent<RestrictedMovement>();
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
                if (_turret == null)
                    return 0f;
                else
                    return _turret.Turret.Range * _turret.Pump.tankPowerIncrease * _turret.TurretPowerMultiplier;

            }
        }

        public override void Perform()
        {
            if (!HasValidTarget)
                return;

            AICommand cmd = new AICommand(AI);
            
            Fire lastFire = null;

            foreach (Transform target in ValidTargetsByDistance)
            {
                Fire fireTarget = target.GetComponent<Fire>();

                if (fireTarget != null)
                {
                    // Only the nearest fire with uncleared dependencies is kept, for the
                    // ZoomToFirstDependency call after the command is given.
                    if(lastFire == null && !fireTarget.DependenciesCleared())
                    {
                        lastFire = fireTarget;
                    }
                    cmd.AddTask(new RotateTurretTask(AI, fireTarget.transform));
                    cmd.AddTask(new ExtinguishTask(AI, fireTarget, null, _turret.Turret));
                }
            }
            
            // Flammables are queued after all fires, each group nearest first.
            foreach (Transform target in ValidTargetsByDistance)
            {
                Flammable flammableTarget = target.GetComponent<Flammable>();

                if (flammableTarget != null)
                {
                    cmd.AddTask(new RotateTurretTask(AI, flammableTarget.transform));
                    cmd.AddTask(new ExtinguishTask(AI, null, flammableTarget, _turret.Turret));
                }
            }
            
            // This is queued last so the turret is reset after the final target.
            cmd.AddTask(new ResetTurretTask(AI));
            AI.GiveCommand(cmd);
            if(lastFire != null)
            {
                lastFire.ZoomToFirstDependency();
            }
        }
        
        public override string Description {get { return "Extinguish Fire"; } }
        
        public override string ButtonPrefabPath { get { return "Prefabs/GUI/ActionButtons/Extinguish"; } }
        
        public override bool IsPotentialTarget(GameObject target)
        {
            return (target.GetComponent<Fire>() != null || target.GetComponent<Flammable>());
        }

        protected override bool IsValidTarget(Transform target)
        {
            if (!base.IsValidTarget(target))
                return false;

            Fire fire = target.GetComponent<Fire>();
            Flammable flammable = target.GetComponent<Flammable>();

            // Same rule as the hand action: a burning fire counts only while the unit is idle, and
            // a non-burning flammable that is not Safe always counts.
            bool result = fire != null && fire.IsBurning && !AI.IsBusy;
            if (flammable != null && flammable.isBurning == false && !flammable.Safe())
                result = true;

            return result;
        }

        public override bool CanBePerformed
        {
            // The action is also unavailable while RestrictedMovement blocks all movement.
            get { return base.CanBePerformed && !_mover.BlockAllMovement; }
        }
    }
}
