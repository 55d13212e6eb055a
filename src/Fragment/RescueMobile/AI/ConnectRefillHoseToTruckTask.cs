using Fragment.RescueMobile.CarrySystem;
using UnityEngine;

namespace Fragment.RescueMobile.AI
{
    /// <summary>
    /// The fire-engine end of a supply hose, the counterpart of ConnectRefillHoseToHydrantTask: the
    /// carried supply hose is joined to the engine's pump, or a new hose is made and carried from
    /// the pump when the hands are empty.
    /// </summary>
    public class ConnectRefillHoseToTruckTask : AITask
    {
        private readonly PumpObject _target;
        private readonly ObjectCarrier _carrier;
        private bool _targeting;

        public ConnectRefillHoseToTruckTask(UnitAI performingAI, PumpObject pumpObject, ObjectCarrier carrier)
            : base(performingAI)
        {
            _target = pumpObject;
            _carrier = carrier;
            // Uses the same strength formula as the hydrant end.
            TotalTime = IxberioStatics.firefighterStrenghtStart / (IxberioStatics.firefighterStrenghtStart * (1 + CurrencyUtility.GetFloat("unitStr"))) * (IxberioStatics.firefighterTaskGeneralDelay / 2f);
        }

        public override string TaskName
        {
            get { return "Connect Supply Hose"; }
        }

        public override void Begin()
        {
            // The engine stays put while the unit works on its pump.
            _target.CurrentTargeters++;
            _targeting = true;

            base.Begin();
            SetAnimation(FiremanAnimator.AnimatedState.Examining);
        }

        /// <summary>
        /// Fails if another hose took the pump's input while waiting.
        /// </summary>
        protected override void ActiveUpdate()
        {
            if (_target.Pump.InputConnected || _target.Pump.IsBeingFilled)
            {
                Fail();
                return;
            }

            RemainingTime -= Time.deltaTime;

            if (RemainingTime <= 0.0f)
            {
                Finish();
            }
        }

        protected override void Finish()
        {
            EndTargeting();
            base.Finish();

            // Reuses a carried supply hose, or else makes and picks up a new one.
            SupplyHoseObject so = _carrier.CurrentCarried as SupplyHoseObject;
            if (so == null)
            {
                so = new GameObject("SupplyHose").AddComponent<SupplyHoseObject>();
                _carrier.PickUp(so);
            }
            so.Tank = _target.Pump;

            SetAnimation(FiremanAnimator.AnimatedState.Idle);
        }

        protected override void Fail()
        {
            EndTargeting();
            base.Fail();

            // Only a carried supply hose is dropped; anything else the unit carries is kept.
            if (_carrier.CurrentCarried is SupplyHoseObject)
                _carrier.Discard();

            SetAnimation(FiremanAnimator.AnimatedState.Idle);
        }

        public override void Abort()
        {
            EndTargeting();
            base.Abort();
        }

        private void EndTargeting()
        {
            if (_targeting && _target != null)
                _target.CurrentTargeters--;
            _targeting = false;
        }

        private void SetAnimation(FiremanAnimator.AnimatedState state)
        {
            FiremanAnimator animator = PerformingAI.GetComponent<FiremanAnimator>();
            if (animator != null)
                animator.CurrentState = state;
        }
    }
}
