/*
 * Has a unit spend a short timed action at a hydrant and then hold a supply hose tied to it. The
 * task fails if the hydrant's output gets connected in the meantime.
 */
using Fragment.RescueMobile.CarrySystem;
using Fragment.Utility;
using UnityEngine;

namespace Fragment.RescueMobile.AI {
	public class ConnectRefillHoseToHydrantTask : AITask {

		private readonly ObjectCarrier _carrier;
		private readonly HydrantObject _target;

		public ConnectRefillHoseToHydrantTask(UnitAI performingAI, ObjectCarrier carrier, Transform trg)
			: base(performingAI) {
			_carrier = carrier;
			_target = trg.GetComponent<HydrantObject>();
			// This reduces to delay / (2 × (1 + unitStr)), so a general delay of 4 with unitStr 0
			// gives 2 seconds.
			TotalTime = IxberioStatics.firefighterStrenghtStart / (IxberioStatics.firefighterStrenghtStart * (1 + CurrencyUtility.GetFloat("unitStr"))) * (IxberioStatics.firefighterTaskGeneralDelay/2f);
		}

		public override string TaskName {
			get { return "Pick Up"; }
		}

		public override void Begin() {
			base.Begin();
			PerformingAI.GetComponent<FiremanAnimator>().CurrentState = FiremanAnimator.AnimatedState.Examining;
		}

		protected override void ActiveUpdate() {
			if(_target.Hydrant.OutputConnected) {
				Fail();
				return;
			}

			RemainingTime -= Time.deltaTime;

			if(RemainingTime <= 0.0f) {
				Finish();
			}
		}

		protected override void Finish() {
			base.Finish();

			// A supply hose that is already carried is reused. Otherwise a new one is created and
			// picked up before the hydrant link is made.
			SupplyHoseObject so = _carrier.CurrentCarried as SupplyHoseObject;
			if(so == null) {
				so = new GameObject("SupplyHose").AddComponent<SupplyHoseObject>();
				_carrier.PickUp(so);
			}
			so.Hydrant = _target.Hydrant;
			_target.supplyHoseObject = so;

			PerformingAI.GetComponent<FiremanAnimator>().CurrentState = FiremanAnimator.AnimatedState.Idle;
		}

		protected override void Fail() {
			base.Fail();
			
			// Only a carried supply hose is dropped on failure; any other carried object stays in
			// hand.
			if(_carrier.CurrentCarried is SupplyHoseObject)
				_carrier.Discard();

			PerformingAI.GetComponent<FiremanAnimator>().CurrentState = FiremanAnimator.AnimatedState.Idle;
		}
	}
}
