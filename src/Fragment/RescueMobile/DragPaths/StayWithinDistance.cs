using Fragment.RescueMobile.Pathing;
using Fragment.RescueMobile.SelectionSystem;
using UnityEngine;

namespace Fragment.RescueMobile.DragPaths
{
    public class StayWithinDistance : MovementRestrictor, IPathRestrictor
    {
        public float allowedDistance = 10f;

        /// <summary>
        /// The anchor; with none set every position is allowed.
        /// </summary>
        public Transform target;

        private VectrosityRangeIndicator _indicator;

        /// <summary>
        /// The range circle is shown while this is the current selection.
        /// </summary>
        public Selectable IndicatorTarget { get; set; }

        public VectrosityRangeIndicator Indicator
        {
            get
            {
                if (_indicator == null)
                {
                    var go = new GameObject(name + "HoseRange");
                    _indicator = go.AddComponent<VectrosityRangeIndicator>();
                    _indicator.IsVisible = false;
                }
                return _indicator;
            }
        }

        public void UpdateRange(float range)
        {
            allowedDistance = range;
        }

        public void DisableIndicator()
        {
            IndicatorTarget = null;
            if (_indicator != null)
            {
                _indicator.IsVisible = false;
            }
        }

        void LateUpdate()
        {
            bool show = target != null && IndicatorTarget != null
                && SelectionController.ActiveInstance.CurrentSelection == IndicatorTarget;
            if (show)
            {
                Indicator.Position = target.position;
                Indicator.Range = allowedDistance;
            }
            if (show || _indicator != null)
            {
                Indicator.IsVisible = show;
            }
        }

        void OnDestroy()
        {
            if (_indicator != null)
            {
                Destroy(_indicator.gameObject);
            }
        }

        /// <summary>
        /// Distance on the ground plane, so height differences don't eat into the hose.
        /// </summary>
        private float DistanceToAnchor(Vector3 position)
        {
            Vector3 offset = position - target.position;
            offset.y = 0f;
            return offset.magnitude;
        }

        public override bool IsPositionAllowed(Vector3 position)
        {
            if (target == null)
            {
                ClosestAllowedPosition = position;
                return true;
            }

            Vector3 offset = position - target.position;
            offset.y = 0f;
            bool allowed = offset.magnitude <= allowedDistance;
            if (allowed)
            {
                ClosestAllowedPosition = position;
            }
            else
            {
                Vector3 clamped = target.position + offset.normalized * allowedDistance;
                clamped.y = position.y;
                ClosestAllowedPosition = clamped;
            }
            return allowed;
        }

        /// <summary>
        /// A move is allowed when it ends within reach, or when it doesn't take a carrier that is
        /// already out of reach any further away.
        /// </summary>
        public override bool IsMoveAllowed(Vector3 oldPosition, Vector3 newPosition)
        {
            if (IsPositionAllowed(newPosition))
            {
                return true;
            }
            return DistanceToAnchor(newPosition) <= DistanceToAnchor(oldPosition);
        }

        /// <summary>
        /// A path may start anywhere: it starts under the carrier, who may already stand at the
        /// edge of the hose's reach.
        /// </summary>
        public bool CanStartPath(Vector3 position)
        {
            return true;
        }

        public bool IsPathPossible(IPath path, Vector3 nextPos)
        {
            return IsPositionAllowed(nextPos);
        }
    }
}
