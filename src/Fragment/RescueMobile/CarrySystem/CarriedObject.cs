/*
 * Records which carrier holds the object, switching its collider through the CurrentCarrier setter
 * that both PickUp and Drop go through.
 */
using UnityEngine;

namespace Fragment.RescueMobile.CarrySystem
{
	public class CarriedObject : MonoBehaviour
	{
		public Transform carryPoint;
		private ObjectCarrier _currentCarrier;
		public bool disableColliderWhenCarried = true;
		private bool _canBeDropped = true;

		public bool DropOnMove
		{
			get;
			set;
		}

		public bool CanBeDropped
		{
			get
			{
				return _canBeDropped;
			}
			set
			{
				_canBeDropped = value;
			}
		}

		public virtual ObjectCarrier CurrentCarrier
		{
			get
			{
				return _currentCarrier;
			}
			set
			{
				_currentCarrier = value;

				if(collider != null)
				{
					// The collider stays on unless the flag is set and a carrier is assigned: with
					// the flag true, PickUp disables it and Drop turns it back on.
					collider.enabled = !disableColliderWhenCarried || CurrentCarrier == null;
				}
			}
		}


		public virtual bool PickUp(ObjectCarrier carrier)
		{
			CurrentCarrier = carrier;
			return true;
		}

		public virtual bool Drop()
		{
			CurrentCarrier = null;
			// Unparents to the scene root, keeping the current world position.
			transform.parent = null;
			return true;
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}
	}
}
