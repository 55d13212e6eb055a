using UnityEngine;

namespace Fragment.RescueMobile {

    /// <summary>
    /// Represents an anchor for unit movement.
    /// </summary>
    public struct MovementAnchor {
        public Vector3 position;
        public float distance;

        public MovementAnchor(Vector3 position, float distance) {
            this.position = position;
            this.distance = distance;
        }
    }
}
