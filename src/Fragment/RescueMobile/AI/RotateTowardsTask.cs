using UnityEngine;

namespace Fragment.RescueMobile.AI
{
    /// <summary>
    /// Turns the unit about the vertical axis until it faces the target, then finishes.
    /// </summary>
    public class RotateTowardsTask : AITask
    {
        /// <summary>
        /// Turning speed in degrees per second.
        /// </summary>
        private const float TurnSpeed = 360f;

        /// <summary>
        /// The unit counts as facing the target within this many degrees.
        /// </summary>
        private const float FacingTolerance = 1f;

        private readonly Transform _target;

        public RotateTowardsTask(UnitAI performingAI, Transform target)
            : base(performingAI)
        {
            _target = target;
        }

        public override string TaskName
        {
            get { return "Rotate"; }
        }

        public override void Begin()
        {
            if (_target == null)
            {
                Fail();
                return;
            }

            TotalTime = RemainingAngle() / TurnSpeed;
            base.Begin();
        }

        protected override void ActiveUpdate()
        {
            if (_target == null)
            {
                Fail();
                return;
            }

            Transform unit = PerformingAI.transform;
            unit.rotation = Quaternion.RotateTowards(unit.rotation, TargetRotation(), TurnSpeed * Time.deltaTime);

            float angle = RemainingAngle();
            RemainingTime = angle / TurnSpeed;
            if (angle <= FacingTolerance)
            {
                unit.rotation = TargetRotation();
                Finish();
            }
        }

        /// <summary>
        /// The facing toward the target on the ground plane; a target straight above or below
        /// keeps the current facing.
        /// </summary>
        private Quaternion TargetRotation()
        {
            Transform unit = PerformingAI.transform;
            Vector3 direction = _target.position - unit.position;
            direction.y = 0f;
            if (direction.sqrMagnitude < 0.0001f)
                return unit.rotation;

            return Quaternion.LookRotation(direction);
        }

        private float RemainingAngle()
        {
            return Quaternion.Angle(PerformingAI.transform.rotation, TargetRotation());
        }
    }
}
