/*
 * Contract for moving a camera to a position or panning it by an offset.
 */
using UnityEngine;

namespace Fragment
{
    public interface ICameraMover
    {
        void MoveTo(Vector3 position);

        void MoveTo(Vector3 position, bool instantMove);

        void Pan(Vector3 delta);
    }
}
