/*
 * Lifts a victim that is neither carried nor stable into the unit's arms. Begin checks the victim
 * and the unit's carrier, times the task by the pick-up animation, marks the performer busy and
 * starts the animation. ActiveUpdate checks the victim again every frame and calls the carrier's
 * PickUp once the time runs out. Finish sends the picked-up notifications but leaves the performer
 * busy. Fail clears the busy flag, and Abort clears it only when this carrier is not holding the
 * victim.
 */
using Fragment.RescueMobile.Audio;
using Fragment.RescueMobile.CarrySystem;
using Fragment.RescueMobile.Interaction;
using UnityEngine;

namespace Fragment.RescueMobile.AI
{
    /// <summary>
    /// Lifts a victim into the unit's arms. The unit stays busy while it carries the victim, until
    /// it hands the victim over or drops it.
    /// </summary>
    public class PickUpVictimTask : AITask
    {
        private readonly VictimObject _victim;
        private readonly ActionPerformer _performer;
        private ObjectCarrier _carrier;

        public PickUpVictimTask(UnitAI performingAI, VictimObject victim, ActionPerformer performer)
            : base(performingAI)
        {
            _victim = victim;
            _performer = performer;
        }

        public override string TaskName
        {
            get { return "Pick Up Victim"; }
        }

        public override void Begin()
        {
            // Cached for ActiveUpdate and Abort, which compare the victim's carrier with it.
            _carrier = PerformingAI.GetComponent<ObjectCarrier>();
            if (_victim == null || _carrier == null || _victim.IsCarried || _victim.Victim.IsStable)
            {
                Fail();
                return;
            }

            FiremanAnimator animator = PerformingAI.GetComponent<FiremanAnimator>();
            // Without an animator the wait is zero, so the pick-up is tried on the first update.
            TotalTime = animator != null ? animator.GetAnimationLength(FiremanAnimator.AnimatedState.PickingUp) : 0f;

            // Finish never clears this flag, so the performer stays busy for as long as it carries
            // the victim.
            if (_performer != null)
                _performer.IsBusy = true;

            base.Begin();
            if (animator != null)
                animator.CurrentState = FiremanAnimator.AnimatedState.PickingUp;
        }

        protected override void ActiveUpdate()
        {
            // Someone else got to the victim first.
            if (_victim == null || _victim.IsCarried || _victim.Victim.IsStable)
            {
                Fail();
                return;
            }

            RemainingTime -= Time.deltaTime;
            if (RemainingTime > 0f)
                return;

            // PickUp can refuse the victim, and Fail then frees the performer again.
            if (!_carrier.PickUp(_victim))
            {
                Fail();
                return;
            }

            Finish();
        }

        protected override void Finish()
        {
            // The performer is not released here, because the unit now holds the victim.
            base.Finish();
            SetIdle();

            Victim.OnVictimPickedUp(_victim.Victim);
            AudioManager.Instance.PlayGeneralSound(GeneralNotificationSound.Command.PickedUpVictim);
            MonoSingleton<MissionController>.Instance.VictimPickedUp();
        }

        protected override void Fail()
        {
            // The busy flag is cleared before base.Fail, so it is already false when the failure
            // is handled.
            ReleasePerformer();
            base.Fail();
            SetIdle();
        }

        public override void Abort()
        {
            // An abort after the pick-up leaves the victim in the unit's arms, so it stays busy.
            if (!_victim.IsCarried || _victim.CurrentCarrier != _carrier)
                ReleasePerformer();
            base.Abort();
        }

        private void ReleasePerformer()
        {
            if (_performer != null)
                _performer.IsBusy = false;
        }

        private void SetIdle()
        {
            FiremanAnimator animator = PerformingAI.GetComponent<FiremanAnimator>();
            if (animator != null)
                animator.CurrentState = FiremanAnimator.AnimatedState.Idle;
        }
    }
}
