using Fragment.RescueMobile.CarrySystem;
using System;
using UnityEngine;

namespace Fragment.RescueMobile.Interaction
{
	/// <summary>
	/// Controls the selection of <see cref="PerformableAction"/>s based on where the
	/// unit that this script is attached to is located currently and where it's headed, if it is moving.
	/// Actions are performed as soon as the unit is standing close enough to the target of a
	/// currently selected action.
	/// </summary>
	public class ActionPerformer : MonoBehaviour
	{
		#region Events
		/// <summary>
		/// Raised whenever the performable actions status changes.
		/// </summary>
		public event Action StatusChanged;
		#endregion

		#region Private members
		FollowMovementTarget _mover;
		bool _isBusy;
		ObjectCarrier _carrier;
		#endregion

		#region Public properties

		public ActionSelector ActionSelector
		{
			get;
			set;
		}

		/// <summary>
		/// Defines whether this unit currently performs an action and is thefore busy (and cannot perform
		/// another action).
		/// </summary>
		public bool IsBusy
		{
			get
			{
				return _isBusy;
			}
			// Raises StatusChanged only on a real change, so setting the same value twice fires
			// nothing.
			set
			{
				if (_isBusy != value)
				{
					_isBusy = value;
					OnStatusChanged();
				}
			}
		}
		#endregion

		#region Unity event handlers
		void Awake()
		{
			_mover = GetComponent<FollowMovementTarget>();
			_carrier = GetComponent<ObjectCarrier>();
			// Carrying or dropping an object changes which actions apply, so it is reported as a
			// status change.
			if (_carrier != null) _carrier.CarriedChanged += OnStatusChanged;
		}

		public CarriedObject GetCurrentCarried()
		{
			// Throws if the unit has no ObjectCarrier, because Awake leaves _carrier null in that
			// case.
			return _carrier.CurrentCarried;
		}

		void OnStatusChanged()
		{
			if (StatusChanged != null) StatusChanged();
		}

		public void ForceCheckTargets()
		{
			ActionSelector.RecheckTargets();
		}

		/// <summary>
		/// Each frame, the selected action fires once the unit has stopped (or is on a basket)
		/// within 1 unit of a stationary move target; the selection is then cleared and targets
		/// rechecked so an auto-perform action can be picked up.
		/// </summary>
		void Update()
		{
			if (ActionSelector != null && ActionSelector.SelectedAction != null)
			{
				if (!_mover.IsMoving || _mover.GetBasketStatus())
				{
					if (_mover.Target.IsStationary &&
						Vector3.Distance(transform.position, _mover.Target.transform.position) < 1f)
					{
						ActionSelector.SelectedAction.Perform();
						// Cleared before rechecking so RecheckTargets may select a new
						// auto-perform action; the reverse order would drop that selection.
						ActionSelector.SelectedAction = null;
						ActionSelector.RecheckTargets();
					}
				}
			}
		}

		#endregion

		public void ForceCheckStatus()
		{
			if (StatusChanged != null)
				StatusChanged();
		}
	}
}
