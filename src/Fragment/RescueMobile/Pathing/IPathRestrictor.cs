/*
 * Two bool checks: whether a path may start at a position, and whether a given path may extend to
 * a next position.
 */
using UnityEngine;


namespace Fragment.RescueMobile.Pathing
{
    public interface IPathRestrictor
    {
        bool CanStartPath(Vector3 position);

        bool IsPathPossible(IPath path, Vector3 nextPos);
    }
}
