/*
 * An abstract base for components that judge whether a position or a move is allowed and expose
 * the closest allowed position.
 */
using UnityEngine;

namespace Fragment.RescueMobile
{
	public abstract class MovementRestrictor : MonoBehaviour
	{

		public Vector3 ClosestAllowedPosition { get; protected set; }

		public abstract bool IsPositionAllowed(Vector3 position);

		public abstract bool IsMoveAllowed(Vector3 oldPosition, Vector3 newPosition);
	}
}
