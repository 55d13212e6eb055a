using Fragment.RescueMobile.CarrySystem;
using Fragment.RescueMobile.Interaction;
using UnityEngine;

namespace Fragment.RescueMobile.AI
{
    /// <summary>
    /// Hands the carried victim over at a rescue area: the victim is put down where the unit
    /// stood, becomes stable (raising Victim.VictimRescued) and is taken away.
    /// </summary>
    public class RescueVictimTask : AITask
    {
        private readonly Vector3 _performerPosition;
        private readonly RescueArea _rescueArea;

        public RescueVictimTask(UnitAI performingAI, Vector3 performerPosition, RescueArea rescueArea)
            : base(performingAI)
        {
            _performerPosition = performerPosition;
            _rescueArea = rescueArea;
        }

        public override string TaskName
        {
            get { return "Rescue Victim"; }
        }

        /// <summary>
        /// Completes inside Begin: the rescue action is performed on its own while a victim is
        /// carried near the area, so the hand-over has to be done before the next frame asks again.
        /// </summary>
        public override void Begin()
        {
            ObjectCarrier carrier = PerformingAI.GetComponent<ObjectCarrier>();
            VictimObject victim = (carrier != null && carrier.CurrentCarried != null) ? carrier.CurrentCarried.GetComponent<VictimObject>() : null;
            if (victim == null)
            {
                Fail();
                return;
            }

            // The victim leaves the carrier before it turns stable, so the rescue areas that listen
            // for VictimRescued see empty hands.
            carrier.Discard();
            victim.transform.position = _performerPosition;

            VictimRandomIdleAnimations idle = victim.GetComponent<VictimRandomIdleAnimations>();
            if (idle != null)
                idle.Disable();

            victim.Victim.IsStable = true;

            if (_rescueArea != null && _rescueArea.rescueEffect != null)
                _rescueArea.rescueEffect.Play();

            // Handed over to the ambulance crew.
            victim.gameObject.SetActive(false);

            FiremanAnimator animator = PerformingAI.GetComponent<FiremanAnimator>();
            if (animator != null)
            {
                animator.CurrentState = FiremanAnimator.AnimatedState.Placing;
                animator.PlayQueued(FiremanAnimator.AnimatedState.Idle);
            }

            Finish();
        }

        protected override void ActiveUpdate()
        {
        }
    }
}
