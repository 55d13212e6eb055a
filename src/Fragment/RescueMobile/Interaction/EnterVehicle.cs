/*
 * Fireman action that puts the unit into a fire engine tagged FireEngine. It is allowed only with
 * empty hands or a portable extinguisher.
 */
using Fragment.RescueMobile.AI;
using UnityEngine;

namespace Fragment.RescueMobile.Interaction
{
	public class EnterVehicle : PerformableAction
	{
		public EnterVehicle(ActionPerformer performer)
			: base(performer)
		{
		}

		public override string Description
		{
			get
			{
				return "Enter Vehicle";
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
			Transform target = ClosestTarget;
			if (target == null)
				return;

			// Checked again at perform time, since the carried object can change after selection.
			if (!IsValidTarget(target))
				return;

			// The VehicleObject is read from the transform FindParent returns for "FireTruck". If
			// none is found, or it has no VehicleObject, nothing happens.
			Transform reference = target.FindParent("FireTruck");
			if (reference != null)
			{
				VehicleObject veh = reference.GetComponent<VehicleObject>();
				if (veh != null)
				{
					(veh.CurrentUnit as Vehicle).EnterStaff(AI.Unit as Staff);
				}
			}
		}

		protected override bool IsValidTarget(Transform target)
		{
			return base.IsValidTarget(target) && (Carrier.CurrentCarried == null || Carrier.CurrentCarried is PortableExtinguisherObject);
		}

		public override bool IsPotentialTarget(GameObject target)
		{
			return base.IsPotentialTarget(target) && target.tag == "FireEngine";
		}
	}
}
