/*
 * Marks a trigger zone as rough terrain. Whatever enters or leaves it is looked up through its
 * parents. A vehicle (MovementTargetReference) adds or removes this zone, and otherwise a
 * FollowMovementTarget unit has its rough-terrain flag switched on or off.
 */
using UnityEngine;

namespace Fragment.RescueMobile.AI
{
    [RequireComponent(typeof(Collider))]
    public class RoughTerrainModifier : MonoBehaviour
    {
        void OnTriggerEnter(Collider other)
        {
            MovementTargetReference vehicle = other.GetComponentInParent<MovementTargetReference>();
            if (vehicle != null)
            {
                vehicle.AddRoughTerrain(this);
                // Returning here means an object that has both components is treated only as a
                // vehicle.
                return;
            }
            FollowMovementTarget unit = other.GetComponentInParent<FollowMovementTarget>();
            if (unit != null)
            {
                // A unit gets only an on or off flag, not a reference to this zone.
                unit.MovesOnRoughTerrain(true);
            }
        }

        void OnTriggerExit(Collider other)
        {
            MovementTargetReference vehicle = other.GetComponentInParent<MovementTargetReference>();
            if (vehicle != null)
            {
                vehicle.RemoveRoughTerrain(this);
                return;
            }
            FollowMovementTarget unit = other.GetComponentInParent<FollowMovementTarget>();
            if (unit != null)
            {
                unit.MovesOnRoughTerrain(false);
            }
        }
    }
}
