using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Fragment.RescueMobile.Interaction
{
	/// <summary>
	/// Base class for all faction specific action selectors. Managers <see cref="PerformableAction"/>s that are currently
	/// in the area of this action selector and allows the player to select the one that shall be performed.
	/// </summary>
	[RequireComponent(typeof(SphereCollider))]
	public abstract class ActionSelector : MonoBehaviour
	{
		#region Events
		/// <summary>
		/// Raised every time a <see cref="PerformableAction"/> is added using <see cref="AddAction(PerformableAction)"/>.
		/// </summary>
		public event Action<PerformableAction> ActionAdded;
		/// <summary>
		/// Called when one action is selected using the <see cref="SelectedAction"/> propert.
		/// </summary>
		public event Action<PerformableAction> ActionSelected;
		/// <summary>
		/// Raised when <see cref="PerformableAction.CanBePerformed"/> of one of the <see cref="PerformableAction"/>s in
		/// this selector changes.
		/// </summary>
		public event Action<PerformableAction> ActionStatusChanged;
		#endregion

		#region Private members
		/// <summary>
		/// A set, so adding the same action twice does not duplicate it, although its StatusChanged
		/// handler would be subscribed twice.
		/// </summary>
		readonly HashSet<PerformableAction> _actions = new HashSet<PerformableAction>();

		SphereCollider _collider;

		Fragment.Utility.OnMoveEvents _moveEvents;

		public bool autoUpdateCollider;
		#endregion

		#region Public properties
		/// <summary>
		/// All actions belonging to this selector.
		/// </summary>
		public IEnumerable<PerformableAction> AllActions
		{
			get
			{
				return _actions;
			}
		}

		/// <summary>
		/// All actions belonging to this selector which are performable.
		/// </summary>
		public IEnumerable<PerformableAction> PerformableActions
		{
			get
			{
				foreach (PerformableAction action in _actions)
				{
					if (action.CanBePerformed)
					{
						yield return action;
					}
				}
			}
		}

		/// <summary>
		/// The radius around the unit at which valid targets are selected and actions are performed.
		/// </summary>
		public float CheckRadius
		{
			get
			{
				// Lazily created because subclasses may read the radius before Awake has run.
				if (_collider == null) InitCollider();
				return _collider.radius;
			}
			set
			{
				if (_collider == null) InitCollider();
				_collider.radius = value;
			}
		}

		/// <summary>
		/// Checks whether there are actions available that the agent is capable of performing.
		/// </summary>
		public bool HasPerformableActions
		{
			get
			{
				foreach (PerformableAction a in _actions)
				{
					if (!a.HideCursor && a.CanBePerformed) return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Checks whether there are objective actions available that the agent is capable of performing.
		/// </summary>
		public bool HasPerformableObjectiveActions
		{
			get
			{
				foreach (PerformableAction a in _actions)
				{
					if (!a.HideCursor && a.IsObjectiveAction && a.CanBePerformed) return true;
				}
				return false;
			}
		}

		PerformableAction _selectedAction;
		/// <summary>
		/// The currently selected action.
		/// </summary>
		public PerformableAction SelectedAction
		{
			get
			{
				return _selectedAction;
			}
			set
			{
				// Setting this rechecks targets, and RecheckTargets may set it again, so a null
				// assignment can be replaced by an auto-perform action before ActionSelected
				// fires.
				_selectedAction = value;
				RecheckTargets();
				if (_selectedAction == value && ActionSelected != null) ActionSelected(value);
			}
		}
		/// <summary>
		/// Gets or sets the performer on which actions are performed.
		/// This property must be set before actions can be added, because
		/// absolutely all actions that are part of this action performer require
		/// a <see cref="Performer"/> that can actually perform the desired action.
		/// The performer may also be null, but actions won't do anything if there
		/// is no performer attached.
		/// </summary>
		public ActionPerformer Performer
		{
			get
			{
				return _performer;
			}
			// Rebuilds the whole action set, so every existing action is cleared and created again
			// against the new performer.
			set
			{
				_performer = value;
				InitActions();
			}
		}
		#endregion

		#region Public methods

		public void AddAction(PerformableAction action)
		{
			_actions.Add(action);
			action.StatusChanged += OnActionStatusChanged;
			// An auto-perform action is selected as soon as it is added, which replaces any
			// earlier selection.
			if (action.AutoPerform) SelectedAction = action;
			DoAutoUpdate();
			if (ActionAdded != null) ActionAdded(action);
		}

		protected virtual void OnActionStatusChanged(PerformableAction action)
		{
			if (ActionStatusChanged != null) ActionStatusChanged(action);
		}

		public void RemoveAction(PerformableAction action)
		{
			_actions.Remove(action);
			action.StatusChanged -= OnActionStatusChanged;
			DoAutoUpdate();
		}

		public void ClearActions()
		{
			foreach (PerformableAction a in _actions)
			{
				a.StatusChanged -= OnActionStatusChanged;
			}
			_actions.Clear();
			DoAutoUpdate();
		}
		#endregion

		#region Private methods
		void InitCollider()
		{
			_collider = gameObject.GetOrAddComponent<SphereCollider>();
			_collider.isTrigger = true;
			UpdateRadius();
		}

		void DoAutoUpdate()
		{
			if (autoUpdateCollider)
				UpdateRadius();
		}

		/// <summary>
		/// The trigger radius is the largest PerformRadius among all actions; with no actions, or
		/// only zero-radius ones such as DropVictim, the collider is switched off. For example,
		/// radii 0 and 2.5 give a radius of 2.5.
		/// </summary>
		public void UpdateRadius()
		{
			float radius = 0f;
			foreach (PerformableAction a in _actions)
			{
				radius = Mathf.Max(a.PerformRadius, radius);
			}

			if (Mathf.Approximately(radius, 0f))
			{
				_collider.enabled = false;
			}
			else
			{
				_collider.enabled = true;
				_collider.radius = radius;
			}

			// The indicator counts only ShowRange actions and is hidden while the performer or its
			// UnitAI is busy; it needs a UnitAI on the performer whenever the performer is set and
			// not busy.
			VectrosityRangeIndicator indicator = GetComponent<VectrosityRangeIndicator>();
			float range = 0f;
			if (indicator != null)
			{
				foreach (PerformableAction a in _actions)
				{
					if (a.ShowRange)
					{
						range = Mathf.Max(range, a.PerformRadius);
					}
				}
				indicator.Range = range;
				indicator.enabled = Performer != null && !Performer.IsBusy && !Mathf.Approximately(range, 0) &&
					!Performer.GetComponent<Fragment.RescueMobile.AI.UnitAI>().IsBusy;
			}
		}

		void InitEvents()
		{
			_moveEvents = gameObject.GetOrAddComponent<Fragment.Utility.OnMoveEvents>();
			_moveEvents.PositionChanged += HandlePositionChanged;
		}

		void UnregisterEventHandlers()
		{
			_moveEvents.PositionChanged -= HandlePositionChanged;
			foreach (PerformableAction a in _actions)
			{
				a.StatusChanged -= OnActionStatusChanged;
			}
		}

		void HandlePositionChanged(Vector3 newPosition)
		{
			RecheckTargets();
		}

		public void RecheckTargets()
		{
			foreach (PerformableAction a in _actions)
			{
				a.RecheckTargets();
				// Only the first auto-perform action that can be performed is selected; once
				// SelectedAction is set, later actions in the loop are only rechecked.
				if (SelectedAction == null && a.AutoPerform && a.CanBePerformed)
					SelectedAction = a;
			}
		}

		protected virtual void Awake()
		{
			InitCollider();
			InitEvents();
		}

		protected virtual void OnEnable()
		{
			UpdateRadius();
		}

		/// <summary>
		/// Every action gets every object entering the trigger; each action decides for itself
		/// whether the object is a target.
		/// </summary>
		protected virtual void OnTriggerEnter(Collider other)
		{
			foreach (PerformableAction a in _actions)
			{
				a.AddTarget(other.gameObject);
			}
		}

		protected virtual void OnTriggerExit(Collider other)
		{
			foreach (PerformableAction a in _actions)
			{
				a.RemoveTarget(other.gameObject);
			}
		}

		protected virtual void OnDestroy()
		{
			UnregisterEventHandlers();
		}

		public void ClearTargets()
		{
			foreach (PerformableAction a in _actions)
			{
				a.ClearTargets();
			}
		}

		private ActionPerformer _performer;

		#endregion

		#region Abstract methods
		protected abstract void InitActions();
		#endregion
	}
}
