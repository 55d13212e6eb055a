/*
 * Begin fails on a missing or already given power-up. ActiveUpdate fails if it becomes given while
 * the time counts down. Finish gives the bonus to the performing unit.
 */
using UnityEngine;

namespace Fragment.RescueMobile.AI
{
    /// <summary>
    /// Opens a power-up crate; when the unit is done its bonus is given to the unit.
    /// </summary>
    public class OpenPowerUpTask : AITask
    {
        private readonly PowerUp _powerUp;

        /// <summary>
        /// The strength terms cancel to 1 / (1 + unitStr), so TotalTime is
        /// firefighterTaskGeneralDelay / (2 × (1 + unitStr)): half the delay with unitStr 0, a
        /// quarter with unitStr 1.
        /// </summary>
        public OpenPowerUpTask(UnitAI performingAI, PowerUp powerUp)
            : base(performingAI)
        {
            _powerUp = powerUp;
            // The strength formula of the other unit tasks, with half the base delay.
            TotalTime = IxberioStatics.firefighterStrenghtStart / (IxberioStatics.firefighterStrenghtStart * (1 + CurrencyUtility.GetFloat("unitStr"))) * (IxberioStatics.firefighterTaskGeneralDelay / 2f);
        }

        public override string TaskName
        {
            get { return "Open power-up"; }
        }

        public override void Begin()
        {
            if (_powerUp == null || _powerUp.given)
            {
                Fail();
                return;
            }

            base.Begin();
            SetAnimation(FiremanAnimator.AnimatedState.Examining);
        }

        protected override void ActiveUpdate()
        {
            // Another unit opened it first.
            if (_powerUp == null || _powerUp.given)
            {
                Fail();
                return;
            }

            RemainingTime -= Time.deltaTime;
            if (RemainingTime <= 0f)
                Finish();
        }

        protected override void Finish()
        {
            base.Finish();
            SetAnimation(FiremanAnimator.AnimatedState.Idle);
            // The bonus is handed over only after base.Finish has run and the unit is set idle.
            _powerUp.GivePowerUp(PerformingAI);
        }

        protected override void Fail()
        {
            base.Fail();
            SetAnimation(FiremanAnimator.AnimatedState.Idle);
        }

        /// <summary>
        /// A unit without a FiremanAnimator skips the animation change; the task runs the same.
        /// </summary>
        private void SetAnimation(FiremanAnimator.AnimatedState state)
        {
            FiremanAnimator animator = PerformingAI.GetComponent<FiremanAnimator>();
            if (animator != null)
                animator.CurrentState = state;
        }
    }
}
