/*
 * Turns the vehicle's turret (not the vehicle) to face a target, and finishes when the turn is
 * done.
 */
using UnityEngine;

namespace Fragment.RescueMobile.AI
{
    public class RotateTurretTask : AITask
    {
        private readonly Transform _target;
        private TurretObject _turret;

        public RotateTurretTask(UnitAI performingAI, Transform target)
            : base(performingAI)
        {
            _target = target;
        }

        public override string TaskName
        {
            get { return "Rotate Turret"; }
        }

        public override void Begin()
        {
            base.Begin();

            // The turret is searched for among the unit's children, because it is a child part and
            // not the unit itself.
            _turret = PerformingAI.GetComponentInChildren<TurretObject>();
            if (_turret == null || _target == null)
            {
                Fail();
                return;
            }

            // The target position is read only once, so a target that moves later is not followed.
            _turret.RotateTowards(_target.position);
        }

        protected override void ActiveUpdate()
        {
            // Finishes on the first update after the turret reports that it has stopped turning.
            if (!_turret.IsRotating)
            {
                Finish();
            }
        }
    }
}
