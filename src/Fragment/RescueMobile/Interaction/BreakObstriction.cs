/*
 * Objective action that breaks an unbroken BreakableObject within 2.5 units and in line of sight.
 * Perform clears the selector's selection, then queues an AI command for the unit. The unit walks
 * to the object's animation point if it has one, faces the object, breaks it and removes whatever
 * it carries. After queuing, Perform refreshes the range indicator.
 */
using Fragment.RescueMobile.AI;
using UnityEngine;

namespace Fragment.RescueMobile.Interaction
{
	public class BreakObstriction : PerformableAction
	{
		public BreakObstriction(ActionPerformer performer)
			: base(performer)
		{
		}

		protected override bool RequiresLineOfSight
		{
			get
			{
				return true;
			}
		}

		public override float PerformRadius
		{
			get
			{
				return 2.5f;
			}
		}

		public override string Description
		{
			get
			{
				return "Break obstriction";
			}
		}

		public override bool IsPotentialTarget(GameObject target)
		{
			BreakableObject obsObject = target.GetComponent<BreakableObject>();
			return obsObject != null && !obsObject.isBroken;
		}

		protected override bool IsValidTarget(Transform target)
		{
			BreakableObject obsObject = target.GetComponent<BreakableObject>();
			return base.IsValidTarget(target) && !obsObject.isBroken;
		}

		public override bool CanBePerformed
		{
			get
			{
				return Performer != null && !Performer.IsBusy && HasValidTarget;
			}
		}

		public override bool IsObjectiveAction
		{
			get
			{
				return true;
			}
		}

		public override void Perform()
		{
			// The selection is cleared before any early return, so the action is dropped even when
			// no target remains.
			Performer.ActionSelector.SelectedAction = null;

			Transform target = ClosestTarget;
			if (target == null)
				return;

			BreakableObject obs = target.GetComponent<BreakableObject>();

			// Unless all four are present, Perform does nothing beyond the deselection above.
			if (Carrier != null && AI != null && obs != null && !obs.isBroken)
			{
				AICommand command = new AICommand(AI);

				if (obs.animationPoint != null)
					command.AddTask(new MoveToPointTask(AI, obs.animationPoint));
				command.AddTask(new RotateTowardsTask(AI, target));
				command.AddTask(new BreakObstrictionTask(AI, obs));
				command.AddTask(new RemoveCarriedObjectTask(AI));
				AI.GiveCommand(command);

				// update radius in range indicator
				Performer.ActionSelector.UpdateRadius();
			}
		}
	}
}
