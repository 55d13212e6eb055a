namespace Fragment.RescueMobile.CarrySystem
{
	using System;
	using UnityEngine;
	
	using RescueMobile.Interaction;
	
	/// <summary>
	/// Object carrier.
	/// </summary>
	public class ObjectCarrier : MonoBehaviour
	{
		/// <summary>
		/// Occurs when carried changed.
		/// </summary>
		public event Action CarriedChanged;
		
		/// <summary>
		/// Raises the carried changed event.
		/// </summary>
		protected virtual void OnCarriedChanged ()
		{
			Action handler = CarriedChanged;
			if (handler != null)
				handler();
		}
		
		/// <summary>
		/// Gets or sets the carry node.
		/// </summary>
		/// <value>
		/// The carry node.
		/// </value>
		public Transform carryNode;
		
		private CarriedObject _currentCarried;
		/// <summary>
		/// Gets or sets the current carried.
		/// </summary>
		/// <value>
		/// The current carried.
		/// </value>
		public virtual CarriedObject CurrentCarried
		{
			get { return _currentCarried; }
			set
			{
				_currentCarried = value;
				// Changing what is carried can change the action reach, so the selector radius is
				// refreshed before listeners are told.
				ActionPerformer performer = GetComponent<ActionPerformer>();
				if (performer != null)
					performer.ActionSelector.UpdateRadius();
				OnCarriedChanged();
			}
		}
		
		/// <summary>
		/// Without a carry node the carrier's own transform is used, so carried objects snap to its
		/// origin.
		/// </summary>
		protected virtual void Awake ()
		{
			// initialize carry point if needed
			if (carryNode == null)
				carryNode = transform;
		}
		
		/// <summary>
		/// Pick up the specified target.
		/// </summary>
		/// <param name='target'>Target.</param>
		public virtual bool PickUp (CarriedObject target)
		{
			// A carried object that refuses to drop blocks the new pickup, and the current one
			// stays carried.
			if (CurrentCarried != null)
				if (!CurrentCarried.Drop())
					return false;
			Discard();
			
			// Assigned before target.PickUp so listeners and the action radius see the new object;
			// if target.PickUp then fails, CurrentCarried still holds the refused target.
			CurrentCarried = target;
			// A null target is a valid request that leaves the carrier empty and reports success.
			if (target == null)
				return true;
			
			if (!target.PickUp(this))
				return false;
			
			// The carry point's local pose is copied onto the object relative to carryNode, so the
			// point's offset inside the object decides how it sits in hand.
			if (target.carryPoint != null)
				PickUpFromCarryPoint(target);
			else 
				PickUpFromCenter(target);
			
			return true;
		}
		
		/// <summary>
		/// Discard this instance.
		/// </summary>
		public virtual void Discard ()
		{
			if (CurrentCarried != null)
				CurrentCarried.Drop();
			// Set even when the drop was refused, so the carrier always ends empty.
			CurrentCarried = null;
		}

		/// <summary>
		/// Pickups from carry point.
		/// </summary>
		/// <param name='target'>Target.</param>
		private void PickUpFromCarryPoint (CarriedObject target)
		{
			Transform trans = target.transform;
			
			trans.parent = carryNode;
			trans.localPosition = target.carryPoint.localPosition;
			trans.localRotation = target.carryPoint.localRotation;
		}
		
		/// <summary>
		/// Pickups from center.
		/// </summary>
		/// <param name='target'>Target.</param>
		private void PickUpFromCenter (CarriedObject target)
		{
			Transform trans = target.transform;
			
			trans.parent = carryNode;
			trans.localPosition = Vector3.zero;
			trans.localRotation = Quaternion.identity;
		}
	}
}
