/*
 * Each frame this draws the nodes of the parent MovementTarget as a 3D Vectrosity line while the
 * target is active. The line is destroyed when the component is disabled or destroyed, or when
 * there are fewer than two points to join.
 */
using System.Collections.Generic;
using Fragment.Utility;
using UnityEngine;
using Vectrosity;

namespace Fragment.RescueMobile
{
    public class VectorPointsPathDisplay : MonoBehaviour
    {
        public float lineWidth = 4f;
        public Material lineMaterial;

        private MovementTarget _target;
        private VectorLine _line;
        private readonly List<Vector3> _points = new List<Vector3>();

        void Awake()
        {
            _target = GetComponentInParent<MovementTarget>();
        }

        void OnDisable()
        {
            VectorLine.Destroy(ref _line);
        }

        void OnDestroy()
        {
            VectorLine.Destroy(ref _line);
        }

        void LateUpdate()
        {
            _points.Clear();
            if (_target != null && _target.IsActive)
            {
                _points.AddRange(_target.Nodes);
            }

            // A line needs two points. An inactive target, or one with a single node, removes the
            // drawn line.
            if (_points.Count < 2)
            {
                VectorLine.Destroy(ref _line);
                return;
            }

            // The line is rebuilt only when the node count changes, for example from 4 to 5.
            // Otherwise its point array is overwritten in place.
            if (_line == null || _line.points3.Length != _points.Count)
            {
                VectorLine.Destroy(ref _line);
                _line = new VectorLine(name + "Path", new Vector3[_points.Count], lineMaterial, lineWidth);
                _line.vectorObject.layer = Layer.Vectrosity.ToInt();
            }
            _points.CopyTo(_line.points3);
            _line.Draw3D();
        }
    }
}
