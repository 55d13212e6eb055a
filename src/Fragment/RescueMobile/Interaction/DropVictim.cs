/*
 * Targetless, cursor-free action that lets a unit put down the victim it carries. It is
 * performable only while the carried object has a VictimObject and the unit is not on a basket.
 */
using UnityEngine;

namespace Fragment.RescueMobile.Interaction
{
	public class DropVictim : PerformableAction
	{
		public DropVictim(Interaction.ActionPerformer performer)
			: base(performer)
		{
			// Kept so that CanBePerformed can look up the unit's FollowMovementTarget.
			this._performer = performer;
		}

		public override bool HideCursor
		{
			get
			{
				return true;
			}
		}

		public override string Description
		{
			get
			{
				return "Drop Victim";
			}
		}

		public override float PerformRadius
		{
			get
			{
				// A zero radius adds nothing to the selector's trigger size or range indicator.
				return 0f;
			}
		}

		protected override bool IsValidTarget(Transform target)
		{
			return false;
		}

		public override bool HasValidTarget
		{
			get
			{
				return false;
			}
		}

		public override bool IsPotentialTarget(GameObject target)
		{
			return false;
		}

		public override bool IsObjectiveAction
		{
			get
			{
				return false;
			}
		}

		public override bool AddTarget(GameObject target)
		{
			return false;
		}

		public override bool CanBePerformed
		{
			get
			{
				return Carrier.CurrentCarried != null && Carrier.CurrentCarried.GetComponent<VictimObject>() != null && !_performer.GetComponent<FollowMovementTarget>().UnitOnBasket;
			}
		}

		private ActionPerformer _performer;

		public override void Perform()
		{
			this.AI.GiveCommand(new Fragment.RescueMobile.AI.DropVictimTask(this.AI));
		}
	}
}
