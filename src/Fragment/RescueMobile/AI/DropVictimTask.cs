/*
 * Begin finds the victim through the unit's ObjectCarrier, fails when there is none, and times the
 * task to the length of the Placing animation. ActiveUpdate counts that time down. Finish then
 * lets go of the victim, sets it at the unit's height, frees the unit's ActionPerformer, sets the
 * unit idle and reports the drop to the MissionController. It sends a second report when a burning
 * flammable lies near the drop point.
 */
using Fragment.RescueMobile.CarrySystem;
using Fragment.RescueMobile.Interaction;
using UnityEngine;

namespace Fragment.RescueMobile.AI
{
    /// <summary>
    /// Puts the carried victim down on the ground where the unit stands. A victim left next to a
    /// burning object is reported to the mission.
    /// </summary>
    public class DropVictimTask : AITask
    {
        /// <summary>
        /// A burning flammable within this distance of the dropped victim counts as near it.
        /// </summary>
        private const float IgnitedFireDistance = 3f;

        /// <summary>
        /// Set in Begin and read by Finish; they stay null when Begin fails.
        /// </summary>
        private ObjectCarrier _carrier;
        private VictimObject _victim;

        public DropVictimTask(UnitAI performingAI)
            : base(performingAI)
        {
        }

        public override string TaskName
        {
            get { return "Drop Victim"; }
        }

        public override void Begin()
        {
            _carrier = PerformingAI.GetComponent<ObjectCarrier>();
            // A missing carrier, empty hands or a carried object without VictimObject all leave
            // _victim null, which fails the task below.
            _victim = (_carrier != null && _carrier.CurrentCarried != null) ? _carrier.CurrentCarried.GetComponent<VictimObject>() : null;
            if (_victim == null)
            {
                Fail();
                return;
            }

            FiremanAnimator animator = PerformingAI.GetComponent<FiremanAnimator>();
            // TotalTime follows the Placing clip's length; without an animator it is zero.
            TotalTime = animator != null ? animator.GetAnimationLength(FiremanAnimator.AnimatedState.Placing) : 0f;

            base.Begin();
            if (animator != null)
                animator.CurrentState = FiremanAnimator.AnimatedState.Placing;
        }

        protected override void ActiveUpdate()
        {
            RemainingTime -= Time.deltaTime;
            if (RemainingTime <= 0f)
                Finish();
        }

        protected override void Finish()
        {
            // Discards only while the victim is still the carried object, so something else picked
            // up in the meantime is kept.
            if (_carrier.CurrentCarried == _victim)
                _carrier.Discard();

            // Laid on the ground at the unit's feet.
            Vector3 position = _victim.transform.position;
            // Only the height changes: a victim at (2, 1.5, 4) held by a unit standing at y 0 ends
            // at (2, 0, 4).
            position.y = PerformingAI.transform.position.y;
            _victim.transform.position = position;

            ActionPerformer performer = PerformingAI.GetComponent<ActionPerformer>();
            if (performer != null)
                performer.IsBusy = false;

            base.Finish();

            FiremanAnimator animator = PerformingAI.GetComponent<FiremanAnimator>();
            if (animator != null)
                animator.CurrentState = FiremanAnimator.AnimatedState.Idle;

            // VictimDropCommandIssued is reported on every finished drop; VictimNearIgnitedFire is
            // reported as well only when the check below passes.
            MissionController mission = MonoSingleton<MissionController>.Instance;
            mission.VictimDropCommandIssued();
            if (IsNearIgnitedFire(position))
                mission.VictimNearIgnitedFire();
        }

        /// <summary>
        /// Returns true at the first non-null burning flammable within IgnitedFireDistance of the
        /// position; a null array, or one with nothing burning, gives false.
        /// </summary>
        private static bool IsNearIgnitedFire(Vector3 position)
        {
            Flammable[] nearby = MonoSingleton<IgnitableManager>.Instance.GetIgnitablesNearPosition(position, IgnitedFireDistance);
            if (nearby == null)
                return false;

            foreach (Flammable flammable in nearby)
            {
                if (flammable != null && flammable.isBurning)
                    return true;
            }

            return false;
        }
    }
}
