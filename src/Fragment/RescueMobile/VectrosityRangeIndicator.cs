/*
 * This draws a closed Vectrosity circle of radius Range around the object's position. It redraws
 * only when the range changes, ground following is switched on, or the object has moved since the
 * last draw. With ground following, each point drops onto Ground or Floor colliders below or above
 * it. Visibility is recomputed on every change of IsVisible, on enable and disable, and after each
 * redraw, and the circle is hidden while the range is zero or negative.
 */
using Fragment.Utility;
using UnityEngine;
using Vectrosity;

namespace Fragment.RescueMobile
{
    public class VectrosityRangeIndicator : MonoBehaviour
    {
        /// <summary>
        /// Height of the ray start above each circle point when the circle follows the ground.
        /// </summary>
        private const float GroundProbeHeight = 50f;

        public int segments = 48;
        public float lineWidth = 2f;
        public Material lineMaterial;

        private VectorLine _line;
        private float _range;
        private bool _isVisible = true;
        private bool _followGround;
        private bool _dirty = true;
        private Vector3 _drawnCenter;

        public float Range
        {
            get { return _range; }
            set
            {
                // Setting the range it already has does not mark the circle for redrawing.
                if (_range != value)
                {
                    _range = value;
                    _dirty = true;
                }
            }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                _isVisible = value;
                UpdateVisibility();
            }
        }

        public Vector3 Position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        /// <summary>
        /// From now on each point of the circle sits on the ground under it, so the circle around a
        /// movement target follows slopes and steps instead of cutting through them.
        /// </summary>
        public void SetMovementTargetForHeightDifferences()
        {
            _followGround = true;
            _dirty = true;
        }

        void OnEnable()
        {
            _dirty = true;
            UpdateVisibility();
        }

        void OnDisable()
        {
            UpdateVisibility();
        }

        void OnDestroy()
        {
            VectorLine.Destroy(ref _line);
        }

        void LateUpdate()
        {
            // Movement is found by comparing the current position with the center used in the last
            // draw.
            if (_dirty || transform.position != _drawnCenter)
            {
                Redraw();
            }
        }

        private void Redraw()
        {
            // At least 3 segments are used. There are count + 1 points so that the last one, at
            // angle 2π, repeats the first and closes the circle. For example, 48 segments give 49
            // points spaced 7.5 degrees apart.
            int count = Mathf.Max(3, segments);
            if (_line == null || _line.points3.Length != count + 1)
            {
                VectorLine.Destroy(ref _line);
                _line = new VectorLine(name + "Range", new Vector3[count + 1], lineMaterial, lineWidth);
                _line.vectorObject.layer = Layer.Vectrosity.ToInt();
            }

            Vector3 center = transform.position;
            int groundMask = LayerTools.CreateMask(Layer.Ground, Layer.Floor);
            for (int i = 0; i <= count; i++)
            {
                float angle = i * Mathf.PI * 2f / count;
                Vector3 point = center + new Vector3(Mathf.Cos(angle), 0f, Mathf.Sin(angle)) * _range;
                RaycastHit hit;
                // The probe starts 50 units above the point and reaches 100 units down, so ground
                // within 50 units either side of the circle's plane is found. Where nothing is
                // hit, the point keeps the center's height.
                if (_followGround && Physics.Raycast(point + Vector3.up * GroundProbeHeight, Vector3.down, out hit, GroundProbeHeight * 2f, groundMask))
                {
                    point.y = hit.point.y;
                }
                _line.points3[i] = point;
            }
            _line.Draw3D();
            _drawnCenter = center;
            _dirty = false;
            // The line may have just been created with its object active, so its visibility is
            // applied here.
            UpdateVisibility();
        }

        private void UpdateVisibility()
        {
            if (_line != null && _line.vectorObject != null)
            {
                _line.vectorObject.SetActive(_isVisible && enabled && gameObject.activeInHierarchy && _range > 0f);
            }
        }
    }
}
