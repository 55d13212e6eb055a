/*
 * Lets a unit be dragged directly. Each drag update raycasts the screen point against the Ground
 * and Floor layers, and on a hit moves the unit toward that point through RestrictedMovement.
 * Drags always start, and dropping does nothing.
 */
using UnityEngine;

namespace Fragment.RescueMobile
{
	using DragPaths;
	using Mobile.Input;
	using Utility;

    [RequireComponent(typeof(RestrictedMovement))]
    public class MoveWithDrag : MonoBehaviour, IDraggable
    {
		private RestrictedMovement _mover;
		private readonly IScreenRaycaster _raycaster = new WorldScreenRaycaster
		{
			DefaultLayermask = LayerTools.CreateMask(Layer.Ground,Layer.Floor)
		};

		void Awake()
		{
			_mover = GetComponent<RestrictedMovement>();
		}

        public bool StartDrag(Vector3 screenPosition)
		{
			return true;
		}

        public void OnDragActive(Vector3 screenPosition)
        {
			if (_raycaster.Raycast(screenPosition))
			{
				_mover.MoveTowards(_raycaster.Hit.point);
			}
        }

        public void OnDropped(Vector3 screenPosition)
        {

        }
    }
}
