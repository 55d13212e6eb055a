/*
 * A path restrictor that blocks a segment when a physics line from the path's last node to the
 * next point hits any collider on the blocking layers. Both ends of the line are lifted by a small
 * height. Starting a path is never restricted.
 */
using Fragment.Utility;
using UnityEngine;

namespace Fragment.RescueMobile.Pathing
{
    public class ObstaclePathRestrictor : IPathRestrictor
    {
        /// <summary>
        /// Vertical offset applied to both ends of the tested line; 0.2 units by default.
        /// </summary>
        private readonly float _checkHeight;

        /// <summary>
        /// The default mask covers Default, Obstacle, Unwalkable, Wall and Water; Floor is not
        /// included.
        /// </summary>
        private LayerMask _blockingLayers = LayerTools.CreateMask(Layer.Default, Layer.Obstacle, Layer.Unwalkable, Layer.Wall, Layer.Water);
            
            
        public ObstaclePathRestrictor(float checkHeight = 0.2f)
        {
            _checkHeight = checkHeight;
        }

        public LayerMask BlockingLayers
        {
            get { return _blockingLayers; }
            set { _blockingLayers = value; }
        }

        public bool CanStartPath(Vector3 position)
        {
            return true;
        }

        public bool IsPathPossible(IPath path, Vector3 nextPos)
        {
            var lastPos = path.LastNode + _checkHeight * Vector3.up;
            var next = nextPos + _checkHeight * Vector3.up;
            return !Physics.Linecast(lastPos, next, _blockingLayers);
        }
    }
}
