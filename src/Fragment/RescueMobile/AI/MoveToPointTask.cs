using UnityEngine;

namespace Fragment.RescueMobile.AI
{
    /// <summary>
    /// Walks the unit straight to a point (an object's animation point) at the unit's own speed.
    /// </summary>
    public class MoveToPointTask : AITask
    {
        /// <summary>
        /// Speed used when the unit has no FollowMovementTarget to take it from.
        /// </summary>
        private const float DefaultSpeed = 5f;

        private const float ArriveDistance = 0.01f;

        private readonly Transform _point;
        private FollowMovementTarget _follower;
        private float _speed;

        public MoveToPointTask(UnitAI performingAI, Transform point)
            : base(performingAI)
        {
            _point = point;
        }

        public override string TaskName
        {
            get { return "Move"; }
        }

        public override void Begin()
        {
            if (_point == null)
            {
                Fail();
                return;
            }

            _follower = PerformingAI.GetComponent<FollowMovementTarget>();
            _speed = (_follower != null && _follower.speed > 0f) ? _follower.speed : DefaultSpeed;
            TotalTime = Vector3.Distance(PerformingAI.transform.position, _point.position) / _speed;

            base.Begin();
            SetAnimation(FiremanAnimator.AnimatedState.Running);
        }

        protected override void ActiveUpdate()
        {
            if (_point == null)
            {
                Fail();
                return;
            }

            Transform unit = PerformingAI.transform;
            unit.position = Vector3.MoveTowards(unit.position, _point.position, _speed * Time.deltaTime);

            float distance = Vector3.Distance(unit.position, _point.position);
            RemainingTime = distance / _speed;
            if (distance <= ArriveDistance)
            {
                unit.position = _point.position;
                Finish();
            }
        }

        /// <summary>
        /// The movement target (and the action selector on it) is brought to where the unit
        /// stands, so the unit does not walk back and its action range is measured from here.
        /// </summary>
        protected override void Finish()
        {
            if (_follower != null && _follower.Target != null)
                _follower.Target.transform.position = PerformingAI.transform.position;

            SetAnimation(FiremanAnimator.AnimatedState.Idle);
            base.Finish();
        }

        protected override void Fail()
        {
            SetAnimation(FiremanAnimator.AnimatedState.Idle);
            base.Fail();
        }

        private void SetAnimation(FiremanAnimator.AnimatedState state)
        {
            FiremanAnimator animator = PerformingAI.GetComponent<FiremanAnimator>();
            if (animator != null)
                animator.CurrentState = state;
        }
    }
}
