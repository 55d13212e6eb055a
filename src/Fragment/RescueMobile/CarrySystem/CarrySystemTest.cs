namespace Fragment.RescueMobile.CarrySystem
{
	using UnityEngine;
	using Fragment.Utility;
	using Fragment.Utility.Editor;
	
	/// <summary>
	/// Carry system test.
	/// </summary>
	[RequireComponent(typeof(ObjectCarrier))]
	public class CarrySystemTest : MonoBehaviour
	{
		/// <summary>
		/// Gets or sets the target.
		/// </summary>
		/// <value>
		/// The target.
		/// </value>
		public CarriedObject target;
		
		public EditorButtons btns;
		
		/// <summary>
		/// The _carrier.
		/// </summary>
		private ObjectCarrier _carrier;
		
		/// <summary>
		/// Awake this instance.
		/// </summary>
		void Awake ()
		{
			_carrier = GetComponent<ObjectCarrier>();
		}
		
		/// <summary>
		/// Pick up.
		/// </summary>
		[ContextMenu("Pick up")] void PickUp ()
		{
			// With no target assigned, picking up acts as a drop of whatever is carried.
			if (target == null)
			{
				_carrier.Discard();
				return;
			}
			_carrier.PickUp(target);
		}
		
		/// <summary>
		/// Discard this instance.
		/// </summary>
		[ContextMenu("Drop")] void Discard ()
		{
			CarriedObject oldTarget = _carrier.CurrentCarried;
			_carrier.Discard();
			if (oldTarget == null)
				return;
			
			Vector3 restoreLocation = _carrier.transform.position;
			RaycastHit hit;
			// Discarding before reading the carrier position means the drop point is the carrier's
			// current spot, not the object's old carried offset.
			int mask = LayerTools.CreateMask(new Layer[] { Layer.Ground, Layer.Floor });
			if (Physics.Raycast(_carrier.transform.position + Vector3.up, Vector3.down, out hit, 2f, mask))
				restoreLocation = hit.point;
			
			// The object ends at the ground point if one was hit, else at the
			// carrier's position, after being unparented.
			oldTarget.transform.parent = null;
			oldTarget.transform.position = restoreLocation;
		}
	}
}
