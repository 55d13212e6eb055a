/*
 * Fireman action that connects a refill hose to a fire hydrant whose output can still be
 * connected. Perform checks the closest target again and queues an AI command that faces the
 * hydrant, then runs the hydrant connection task.
 */
using Fragment.Mobile.Input;
using Fragment.RescueMobile.AI;
using Fragment.RescueMobile.CarrySystem;
using UnityEngine;

namespace Fragment.RescueMobile.Interaction
{
	public class ConnectRefillHoseToHydrant : PerformableAction
	{
		public ConnectRefillHoseToHydrant(ActionPerformer performer)
			: base(performer)
		{
		}

		public override string Description
		{
			get
			{
				return "Connect Refill Hose";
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

			if (!IsValidTarget(t))
				return;

			AICommand aiCmd = new AICommand(AI);
			aiCmd.AddTask(new RotateTowardsTask(AI, t));
			aiCmd.AddTask(new ConnectRefillHoseToHydrantTask(AI, Carrier, t));

			AI.GiveCommand(aiCmd);
		}

		public override bool IsPotentialTarget(GameObject target)
		{
			// The base potential-target check is not called here, so only the HydrantObject
			// component decides.
			return target.GetComponent<HydrantObject>() != null;

		}

		protected override bool IsValidTarget(Transform target)
		{
			if (!base.IsValidTarget(target))
				return false;

			// Only empty hands, a portable extinguisher or a supply hose are allowed.
			if (Carrier.CurrentCarried != null && !(Carrier.CurrentCarried is PortableExtinguisherObject) && !(Carrier.CurrentCarried is SupplyHoseObject))
				return false;



			HydrantObject hydrant = target.GetComponent<HydrantObject>();
			bool res = hydrant != null && hydrant.Hydrant.CanOutputBeConnected();

            // In Stormfront mode, a hydrant whose parent has a RestrictedMovement counts only
            // while that parent has all movement blocked.
            if (LevelStartArguments.Instance.GameMode == MenuRotator.GameMode.Stormfront)
            {
                if (hydrant.transform.parent != null && 
                    hydrant.transform.parent.GetComponent<DragPaths.RestrictedMovement>() !=null && 
                    !hydrant.transform.parent.GetComponent<DragPaths.RestrictedMovement>().BlockAllMovement)
                    res = false;
            }

            return res;
		}
	}
}
