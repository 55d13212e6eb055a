/*
 * Fireman action that attaches a supply hose to a vehicle pump within the fire-truck action
 * radius. Perform re-validates the closest target and skips a pump that is already being filled.
 * Otherwise it queues an AI command that turns the unit toward the pump, then runs the connect
 * task with the unit's carrier.
 */
using UnityEngine;
using Fragment.RescueMobile.AI;
using Fragment.RescueMobile.CarrySystem;

namespace Fragment.RescueMobile.Interaction
{
	public class ConnectRefillHoseToFiretruck : PerformableAction
	{
		public ConnectRefillHoseToFiretruck(ActionPerformer performer)
			: base(performer)
		{
		}

		public override string Description
		{
			get
			{
				return "Connect Supply Hose";
			}
		}

		public override float PerformRadius
		{
			get
			{
				return IxberioStatics.fireTruckActionRadius;
			}
		}

		public override void Perform()
		{
			Transform t = ClosestTarget;

			if (t == null)
				return;

			if (!IsValidTarget(t))
				return;

			PumpObject objDest = t.GetComponent<PumpObject>();

			if (objDest == null || objDest.Pump.IsBeingFilled)
				return;

			AICommand aiCmd = new AICommand(AI);
			aiCmd.AddTask(new RotateTowardsTask(AI, t));
			aiCmd.AddTask(new ConnectRefillHoseToTruckTask(AI, objDest, Carrier));

			AI.GiveCommand(aiCmd);
		}

		public override bool IsPotentialTarget(GameObject target)
		{
			return target != null && target.GetComponent<PumpObject>() != null && base.IsPotentialTarget(target);
		}

		protected override bool IsValidTarget(Transform target)
		{
			if (!base.IsValidTarget(target))
				return false;

			SupplyHoseObject carried = Carrier.CurrentCarried as SupplyHoseObject;
			// Empty hands, a supply hose or a portable extinguisher pass; any other carried object
			// rules the action out.
			if (Carrier.CurrentCarried != null && carried == null && !(Carrier.CurrentCarried is PortableExtinguisherObject))
				return false;

			PumpObject pump = target.GetComponent<PumpObject>();
			PumpObjectSupportVehicle pumpSupportVehicle = target.GetComponent<PumpObjectSupportVehicle>();
			// A support-vehicle pump is accepted even when its input is connected; any other pump
			// needs a free input.
			if (pumpSupportVehicle != null)
			{
			}
			else if (pump == null || pump.Pump.InputConnected)
				return false;

			return carried == null || carried.Tank == null;
		}
	}
}
