/*
 * Gives the unit a new nozzle from a water source. Begin checks the source, the carrier and that
 * the source output can still be connected. It times the task by the pick-up animation and adds
 * this unit to the pump's targeter count. ActiveUpdate checks connectability again each frame and
 * then runs ConnectNozzle. That builds a nozzle anchored to the target, hands it to the carrier
 * and asks the extinguishing system to create the hose. Finish, Fail and Abort all go through
 * EndTargeting, which takes the count back off and returns the animator to Idle.
 */
using Fragment.RescueMobile.CarrySystem;
using UnityEngine;

namespace Fragment.RescueMobile.AI
{
    /// <summary>
    /// Takes a nozzle from a water source: after the pick-up animation the unit carries a new
    /// nozzle, anchored to the source within the pump's hose length and joined to it by a hose.
    /// </summary>
    public class TakeHoseTask : AITask
    {
        private readonly Transform _target;
        private readonly ObjectCarrier _carrier;
        /// <summary>
        /// Set in Begin, then read by ActiveUpdate and ChangeTargeters.
        /// </summary>
        private WaterSourceObject _source;
        /// <summary>
        /// Records whether one was added to the targeter count. EndTargeting subtracts only when it
        /// is true, and subtracting sets it to false, so ending the task twice does not take the
        /// count down twice.
        /// </summary>
        private bool _targeting;

        public TakeHoseTask(UnitAI performingAI, Transform target, ObjectCarrier carrier)
            : base(performingAI)
        {
            _target = target;
            _carrier = carrier;
        }

        public override string TaskName
        {
            get { return "Take Hose"; }
        }

        public override void Begin()
        {
            _source = _target != null ? _target.GetComponent<WaterSourceObject>() : null;
            if (_source == null || _carrier == null || !_source.WaterSource.CanOutputBeConnected())
            {
                Fail();
                return;
            }

            FiremanAnimator animator = PerformingAI.GetComponent<FiremanAnimator>();
            TotalTime = animator != null ? animator.GetAnimationLength(FiremanAnimator.AnimatedState.PickingUp) : 0f;

            // The vehicle holding the source stays put while the unit takes the hose.
            ChangeTargeters(1);
            base.Begin();
            if (animator != null)
                animator.CurrentState = FiremanAnimator.AnimatedState.PickingUp;
        }

        protected override void ActiveUpdate()
        {
            // If the output stops being connectable during the animation, the task fails.
            if (!_source.WaterSource.CanOutputBeConnected())
            {
                Fail();
                return;
            }

            RemainingTime -= Time.deltaTime;
            if (RemainingTime <= 0f)
                ConnectNozzle();
        }

        /// <summary>
        /// Built as the unused ConnectHoseTask does it, but the nozzle is let go again when the
        /// hose can't be connected.
        /// </summary>
        private void ConnectNozzle()
        {
            Nozzle nozzle = new Nozzle();
            nozzle.CreateToolObject(Vector3.zero, Quaternion.identity);

            NozzleObject nozzleObject = nozzle.ToolObject.AddComponent<NozzleObject>();
            nozzleObject.Nozzle = nozzle;
            // The nozzle is anchored to the target transform, so its reach is measured from there.
            nozzleObject.AchorPoint = _target;
            Pump pump = _source.WaterSource as Pump;
            // Only a Pump source passes a hose length, and other sources skip SetRestriction.
            if (pump != null)
                nozzleObject.SetRestriction(pump.hoseLenght);

            if (!_carrier.PickUp(nozzleObject))
            {
                // A nozzle the carrier refuses is destroyed so that it is not left in the scene.
                Object.Destroy(nozzle.ToolObject);
                Fail();
                return;
            }

            // Without a game, or when the hose can't be made, the nozzle is put down again before
            // the task fails.
            if (AppManager.Game != null && AppManager.Game.ExtinguishingSystem.CreateHoseAndConnectIt(nozzle, _source.WaterSource))
            {
                Finish();
            }
            else
            {
                _carrier.Discard();
                Fail();
            }
        }

        protected override void Finish()
        {
            // The targeter count is released before the base ending runs.
            EndTargeting();
            base.Finish();
        }

        protected override void Fail()
        {
            EndTargeting();
            base.Fail();
        }

        public override void Abort()
        {
            EndTargeting();
            base.Abort();
        }

        private void EndTargeting()
        {
            if (_targeting)
                ChangeTargeters(-1);

            FiremanAnimator animator = PerformingAI != null ? PerformingAI.GetComponent<FiremanAnimator>() : null;
            // Only the PickingUp state is reset, so a state another task has set is left alone.
            if (animator != null && animator.CurrentState == FiremanAnimator.AnimatedState.PickingUp)
                animator.CurrentState = FiremanAnimator.AnimatedState.Idle;
        }

        private void ChangeTargeters(int change)
        {
            _targeting = change > 0;

            // Both pump component kinds are checked, and an object that has both gets the change
            // on each of them.
            PumpObject pumpObject = _source.GetComponent<PumpObject>();
            if (pumpObject != null)
                pumpObject.CurrentTargeters += change;

            PumpObjectSupportVehicle supportPump = _source.GetComponent<PumpObjectSupportVehicle>();
            if (supportPump != null)
                supportPump.CurrentTargeters += change;
        }
    }
}
