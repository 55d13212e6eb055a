/*
 * Turns the object to face its horizontal velocity, read from an IVelocitySource on the same
 * object, while keeping its current pitch. A positive turnSpeed eases toward the heading each
 * frame; zero or less snaps to it.
 */
using UnityEngine;

namespace Fragment
{
    public class RotateTowardsVelocity : MonoBehaviour
    {
        public float turnSpeed;

        const float MinMovingSpeed = 0.01f;
        /// <summary>
        /// Speeds under 0.01 (0.0001 squared) leave the rotation as is, so the last heading holds
        /// when stopped.
        /// </summary>
        const float SqrMinMovingSpeed = MinMovingSpeed*MinMovingSpeed;
        Transform _cachedTransform;
        IVelocitySource _velocitySource;

        protected virtual void Awake()
        {
            _cachedTransform = transform;
        }

        protected virtual void Start()
        {
            _velocitySource = GetComponent(typeof(IVelocitySource)) as IVelocitySource;
            if(_velocitySource == null){Debug.LogError("Missing velocity source");}
        }

        protected virtual void Update()
        {

            if (_velocitySource == null) { return; }
            Vector3 velocity = _velocitySource.Velocity;
            if (velocity.sqrMagnitude < SqrMinMovingSpeed) { return; }
            velocity.y = 0;
            var lookRotation = Quaternion.LookRotation(velocity, Vector3.up);
            
            if (turnSpeed > 0f)
            {
                float prevX = _cachedTransform.rotation.eulerAngles.x;

                // The lerp fraction is turnSpeed times deltaTime, so 5 at 0.02 s covers a tenth of
                // the remaining angle per frame.
                _cachedTransform.rotation = Quaternion.Lerp(_cachedTransform.rotation, lookRotation, turnSpeed * Time.deltaTime);
                // Restores the pitch read before the turn.
                _cachedTransform.rotation = Quaternion.Euler(new Vector3(prevX, _cachedTransform.rotation.eulerAngles.y, _cachedTransform.rotation.eulerAngles.z));
            }
            else
            {
                float prevX = _cachedTransform.rotation.eulerAngles.x;
                _cachedTransform.rotation = lookRotation;
                _cachedTransform.rotation = Quaternion.Euler(new Vector3(prevX, _cachedTransform.rotation.eulerAngles.y, _cachedTransform.rotation.eulerAngles.z));
            }
        }
    }
}
