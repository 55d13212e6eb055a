using UnityEngine;

namespace Fragment
{
    public interface IVelocitySource
    {
        /// <summary>
        /// World-space velocity in units per second.
        /// </summary>
        Vector3 Velocity { get; }
    }
}
