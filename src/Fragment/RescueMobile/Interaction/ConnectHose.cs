using Fragment.RescueMobile.CarrySystem;
using Fragment.RescueMobile.DragPaths;
using Fragment.Utility.TransformExtensions;
using System.Collections;
using UnityEngine;

namespace Fragment.RescueMobile.Interaction
{
	/// <summary>
	/// Agent connects its currently held hose to another hose.
	/// </summary>
	public class ConnectHose : PerformableAction
	{
		/// <summary>
		/// Instantiates this performable action.
		/// </summary>
		/// <param name="performer">The agent that performs this action.</param>
		public ConnectHose(ActionPerformer performer)
			: base(performer)
		{
		}

		/// <summary>
		/// The maximum distance to the action's active point in world units at which this action can be performed.
		/// </summary>
		public override float PerformRadius
		{
			get
			{
				return IxberioStatics.fireTruckActionRadius;
			}
		}

		/// <summary>
		/// Performs this action. <see cref="IsValidTarget(UnityEngine.Transform)"/> is assumed to be true.
		/// </summary>
		public override void Perform()
		{

			Transform t = ClosestTarget;
			NozzleObject nozzle = Carrier.CurrentCarried as NozzleObject;
			if (nozzle == null || t == null)
				return;

			PumpObject target = t.GetComponent<PumpObject>();

            // The nozzle is taken off its carrier before being reparented onto the pump, so no
            // carrier keeps holding it.
            nozzle.RemoveRestrictors(nozzle.CurrentCarrier);
            nozzle.CurrentCarrier = null;

			Carrier.CurrentCarried = null;


			// prepare attaching the hose
			nozzle.transform.parent = target.transform;
			nozzle.transform.Reset();
			// Fills at 100 units per second, scaled by frame time, until the tank is full or
			// filling is stopped from elsewhere.
			new Task(FillTank(nozzle, target.Pump, 100f));
		}

		IEnumerator FillTank(NozzleObject nozzle, Pump pump, float fillRate)
		{
			RestrictedMovement mover = pump.ToolObject.transform.parent.GetComponent<RestrictedMovement>();
			pump.IsBeingFilled = true;
			// The pump's vehicle cannot move while it is being filled.
			mover.BlockAllMovement = true;


			while (pump.ExtinguishantAmount < pump.MaxAmountOfExtinguishant && pump.IsBeingFilled)
			{
				pump.RefillTank(fillRate * Time.deltaTime);
				yield return null;
			}

			pump.IsBeingFilled = false;
			pump.OnInputDisconnected();

			if (AppManager.Game != null)
			{
				// After filling, the vehicle stays blocked only while its pump output is
				// connected.
				mover.BlockAllMovement = AppManager.Game.ExtinguishingSystem.IsNodeOutputConnected(pump);
			}

			nozzle.Drop();
		}

		/// <summary>
		/// A human readable description of this action.
		/// </summary>
		public override string Description
		{
			get
			{
				return "Connect Hose";
			}
		}

		/// <summary>
		/// Whether a target <see cref="GameObject"/> is a potential target for this action.
		/// </summary>
		/// <param name="target">The target <see cref="GameObject"/> to check.</param>
		/// <returns>True, iff the <paramref name="target"/> is valid.</returns>
		public override bool IsPotentialTarget(GameObject target)
		{
			return target != null && target.GetComponent<PumpObject>() != null && base.IsPotentialTarget(target);
		}


		protected override bool IsValidTarget(Transform target)
		{
			if (!base.IsValidTarget(target))
				return false;

			PumpObject ptarget = target.GetComponent<PumpObject>();

			NozzleObject nozzle = Carrier.CurrentCarried as NozzleObject;

			// Only hoses fed by a hydrant may refill a pump that is not full and whose output can
			// be connected.
			return ptarget != null && ptarget.Pump.CanOutputBeConnected() && ptarget.Pump.ExtinguishantAmount < ptarget.Pump.MaxAmountOfExtinguishant && nozzle != null && nozzle.WaterSource is FireHydrant;
		}
	}
}
