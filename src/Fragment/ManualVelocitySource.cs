using UnityEngine;

namespace Fragment
{
    /// <summary>
    /// This handler calculates the velocity by looking at the
    /// position changes of the target.
    /// </summary>
    public class ManualVelocitySource :MonoBehaviour, IVelocitySource
    {
        Vector3 _lastPosition;
        Transform _cachedTransform;

        void Awake()
        {
            _cachedTransform = transform;
            _lastPosition = _cachedTransform.position;
        }

        void Update()
        {
            // Skips paused frames to avoid dividing by zero, and keeps the previous velocity.
            if (Time.deltaTime == 0.0f) { return; }
            Vector3 currentPosition = _cachedTransform.position;
            // Velocity is the position change since the last frame divided by frame time.
            Velocity = (currentPosition - _lastPosition)/Time.deltaTime;
            _lastPosition = currentPosition;
        }

        public Vector3 Velocity { get; private set; }
    }
}
