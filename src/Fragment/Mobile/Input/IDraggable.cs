/*
 * Drag contract whose three methods each receive a Vector3 screen position; only StartDrag returns
 * a bool.
 */
using UnityEngine;


namespace Fragment.Mobile.Input
{
    public interface IDraggable
    {
        bool StartDrag( Vector3 screenPosition );

        void OnDragActive( Vector3 screenPosition );

        void OnDropped( Vector3 screenPosition );
    }
}
