using System.Collections.Generic;
using UnityEngine;

namespace Fragment.RescueMobile.DragPaths
{
    public class RestrictedMovement : MonoBehaviour
    {
        /// <summary>
        /// Steps of the binary search for the furthest allowed part of a refused step.
        /// </summary>
        private const int ClampSteps = 12;

        private readonly List<MovementRestrictor> _restrictors = new List<MovementRestrictor>();
        private bool _refused;

        /// <summary>
        /// While true, MoveTowards moves nothing.
        /// </summary>
        public bool BlockAllMovement { get; set; }

        /// <summary>
        /// True while movement is blocked, or when the last step was cut short by a restrictor.
        /// </summary>
        public bool IsBlocked
        {
            get { return BlockAllMovement || _refused; }
        }

        public void AddRestrictor(MovementRestrictor restrictor)
        {
            if (restrictor != null && !_restrictors.Contains(restrictor))
            {
                _restrictors.Add(restrictor);
            }
        }

        public void RemoveRestrictor(MovementRestrictor restrictor)
        {
            _restrictors.Remove(restrictor);
        }

        public void MoveTowards(Vector3 target)
        {
            MoveTowards(target, float.PositiveInfinity);
        }

        /// <summary>
        /// Moves at most maxMove towards target and returns the distance moved. A step that a
        /// restrictor refuses is shortened to its furthest allowed part, and the mover counts as
        /// blocked.
        /// </summary>
        public float MoveTowards(Vector3 target, float maxMove)
        {
            _refused = false;
            if (BlockAllMovement || maxMove <= 0f)
            {
                return 0f;
            }

            Vector3 from = transform.position;
            float distance = Vector3.Distance(from, target);
            if (distance <= 0f)
            {
                return 0f;
            }

            Vector3 to = distance <= maxMove ? target : from + (target - from) * (maxMove / distance);
            if (!IsMoveAllowed(from, to))
            {
                _refused = true;
                float allowed = 0f;
                float refused = 1f;
                for (int i = 0; i < ClampSteps; i++)
                {
                    float t = (allowed + refused) * 0.5f;
                    if (IsMoveAllowed(from, Vector3.Lerp(from, to, t)))
                    {
                        allowed = t;
                    }
                    else
                    {
                        refused = t;
                    }
                }
                to = Vector3.Lerp(from, to, allowed);
            }

            transform.position = to;
            return Vector3.Distance(from, to);
        }

        private bool IsMoveAllowed(Vector3 from, Vector3 to)
        {
            for (int i = 0; i < _restrictors.Count; i++)
            {
                MovementRestrictor restrictor = _restrictors[i];
                if (restrictor != null && !restrictor.IsMoveAllowed(from, to))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
