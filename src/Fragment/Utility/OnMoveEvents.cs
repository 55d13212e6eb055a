using System;
using UnityEngine;

namespace Fragment.Utility
{
    /// <summary>
    /// Raises PositionChanged with the new world position whenever the object has moved since the
    /// last frame.
    /// </summary>
    public class OnMoveEvents : MonoBehaviour
    {
        public event Action<Vector3> PositionChanged;

        private Vector3 _lastPosition;

        void Awake()
        {
            _lastPosition = transform.position;
        }

        void LateUpdate()
        {
            Vector3 position = transform.position;
            if (position != _lastPosition)
            {
                _lastPosition = position;
                if (PositionChanged != null)
                {
                    PositionChanged(position);
                }
            }
        }
    }
}
