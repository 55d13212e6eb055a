/*
 * Raycasts from a screen position, with or without an explicit int layer mask, and exposes the
 * outcome through DidHit and Hit or through an out RaycastHit.
 */
using UnityEngine;


namespace Fragment.Utility
{
    public interface IScreenRaycaster
    {
        int DefaultLayermask { get; set; }

        bool DidHit { get; }

        RaycastHit Hit { get; }


        bool Raycast( Vector2 screenPos );

        bool Raycast( Vector2 screenPos, int layerMask );


        bool Raycast( Vector2 screenPos, out RaycastHit hit);

        bool Raycast( Vector2 screenPos, out RaycastHit hit, int layerMask );
    }
}
