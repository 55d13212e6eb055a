/*
 * Turns a drag across the ground into a path for a follower to walk, and hands that path out one
 * node at a time. StartDrag starts a path at the follower's position in a TestPathCreator,
 * OnDragActive feeds it ground points under the pointer, and OnDropped finishes it. The follower
 * reads NextNode and calls NodeReached as it arrives, and DiscardPath clears everything. _path,
 * _nextNode, _isDragging and _isActive are shared by all of these, and StatusChanged tells
 * listeners when they change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fragment.RescueMobile.Interaction;
using Fragment.RescueMobile.Pathing;
using Fragment.Mobile.Input;
using Fragment.Utility;
using UnityEngine;

namespace Fragment.RescueMobile
{
    public class MovementTarget : MonoBehaviour, IDraggable
    {
        /// <summary>
        /// The child selector that offers actions at the target's position.
        /// </summary>
        public ActionSelector actionSelector;

        /// <summary>
        /// NaN in every component marks that no node is left; any comparison with NaN is false, so
        /// callers must test it with float.IsNaN.
        /// </summary>
        private static readonly Vector3 NoNode = new Vector3(float.NaN, float.NaN, float.NaN);

        private readonly TestPathCreator _pathCreator = new TestPathCreator();
        /// <summary>
        /// Drag points come only from hits on the Ground and Floor layers.
        /// </summary>
        private readonly IScreenRaycaster _groundRaycaster = new WorldScreenRaycaster
        {
            DefaultLayermask = LayerTools.CreateMask(Layer.Ground, Layer.Floor)
        };

        private IPath _path;
        /// <summary>
        /// Index into the path's nodes of the first node not reached yet.
        /// </summary>
        private int _nextNode;
        private bool _isActive;
        private bool _isDragging;
        /// <summary>
        /// Keeps the obstacle restrictor from being added again on later drags.
        /// </summary>
        private bool _obstaclesAdded;
        private Transform _follower;

        public event Action StatusChanged;

        /// <summary>
        /// Restrictors here limit where the path may go (StayWithinDistance for a hose's length).
        /// </summary>
        public IPathCreator Restrictors
        {
            get { return _pathCreator; }
        }

        public Transform FollowerTransform
        {
            set { _follower = value; }
        }

        /// <summary>
        /// True while the target holds a path to follow (or, for a bare target, while it is in use).
        /// </summary>
        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                // Setting the same value does nothing, so StatusChanged is raised only on a real
                // change.
                if (_isActive == value)
                {
                    return;
                }
                _isActive = value;
                OnStatusChanged();
            }
        }

        /// <summary>
        /// False while the player drags the target.
        /// </summary>
        public bool IsStationary
        {
            get { return !_isDragging; }
        }

        /// <summary>
        /// The path's nodes not reached yet.
        /// </summary>
        public IEnumerable<Vector3> Nodes
        {
            get
            {
                if (_path == null)
                {
                    return Enumerable.Empty<Vector3>();
                }
                // With four nodes and two reached, this yields the last two.
                return _path.Nodes.Skip(_nextNode);
            }
        }

        /// <summary>
        /// The next node to walk to; not valid (NaN) when no node is left.
        /// </summary>
        public Vector3 NextNode
        {
            get
            {
                if (_path == null || _nextNode >= _path.NumberOfNodes)
                {
                    return NoNode;
                }
                return _path.Nodes[_nextNode];
            }
        }

        void Awake()
        {
            if (actionSelector == null)
            {
                actionSelector = GetComponentInChildren<ActionSelector>(true);
            }
        }

        void OnDestroy()
        {
            DiscardPath();
        }

        public void NodeReached()
        {
            if (_path == null || _nextNode >= _path.NumberOfNodes)
            {
                // The guard keeps _nextNode from running past the end and stops extra calls from
                // reaching the path.
                return;
            }
            _path.NodeReached();
            _nextNode++;

            // A dropped path is done once its last node is reached.
            if (!_isDragging && _nextNode >= _path.NumberOfNodes)
            {
                DiscardPath();
            }
        }

        public void DiscardPath()
        {
            if (_path != null)
            {
                _pathCreator.Cancel();
                _path = null;
            }
            _nextNode = 0;
            bool wasDragging = _isDragging;
            _isDragging = false;
            // StatusChanged is raised once: through the IsActive setter when active, directly when
            // only a drag ended, and not at all when neither held.
            if (_isActive)
            {
                IsActive = false;
            }
            else if (wasDragging)
            {
                OnStatusChanged();
            }
        }

        public bool StartDrag(Vector3 screenPosition)
        {
            // The obstacle restrictor is added at the first drag rather than in Awake.
            AddObstacleRestrictor();
            if (_path != null)
            {
                _pathCreator.Cancel();
                _path = null;
            }

            // The path begins where the follower stands, and the target jumps there; with no
            // follower it begins at the target's own position.
            Vector3 start = _follower != null ? _follower.position : transform.position;
            if (!_pathCreator.Start(start))
            {
                // When the creator refuses the start, nothing is dragged and _path stays null.
                return false;
            }
            _path = _pathCreator.Path;
            _nextNode = 0;
            _isDragging = true;
            transform.position = start;
            if (!_isActive)
            {
                IsActive = true;
            }
            else
            {
                OnStatusChanged();
            }
            return true;
        }

        public void OnDragActive(Vector3 screenPosition)
        {
            Vector3 point;
            if (!_isDragging || !GroundPoint(screenPosition, out point))
            {
                return;
            }
            // Every ground point updates the creator, but the marker moves only to points the
            // creator would accept as nodes, so it waits at the last acceptable one.
            _pathCreator.Update(point);
            if (_pathCreator.CanAddNode(point))
            {
                transform.position = point;
            }
        }

        public void OnDropped(Vector3 screenPosition)
        {
            if (!_isDragging)
            {
                return;
            }
            Vector3 point;
            // A drop off the ground finishes the path without a final point.
            if (GroundPoint(screenPosition, out point))
            {
                _pathCreator.Finish(point);
            }
            else
            {
                _pathCreator.Finish();
            }
            // The target snaps to the finished path's last node.
            transform.position = _path.LastNode;
            _isDragging = false;
            OnStatusChanged();
        }

        /// <summary>
        /// Raises StatusChanged so listeners read the target's state again.
        /// </summary>
        public void ForceCheckStatus()
        {
            OnStatusChanged();
        }

        /// <summary>
        /// Hides the deploy marker for vehicles that don't deploy.
        /// </summary>
        public void DisableDeployHelper()
        {
            // The true argument also searches inactive children.
            SupportVehicleDeployHelper helper = GetComponentInChildren<SupportVehicleDeployHelper>(true);
            if (helper != null)
            {
                helper.Hide();
                helper.gameObject.SetActive(false);
            }
        }

        private void OnStatusChanged()
        {
            Action handler = StatusChanged;
            if (handler != null)
            {
                handler();
            }
        }

        private bool GroundPoint(Vector3 screenPosition, out Vector3 point)
        {
            if (_groundRaycaster.Raycast(screenPosition))
            {
                point = _groundRaycaster.Hit.point;
                return true;
            }
            // On a miss the point is zero and is not to be used.
            point = Vector3.zero;
            return false;
        }

        /// <summary>
        /// The path may not run through the layers that the target's BlockedByObstacles names.
        /// </summary>
        private void AddObstacleRestrictor()
        {
            if (_obstaclesAdded)
            {
                return;
            }
            _obstaclesAdded = true;
            BlockedByObstacles blockers = GetComponent<BlockedByObstacles>();
            if (blockers != null)
            {
                _pathCreator.AddRestrictor(new ObstaclePathRestrictor { BlockingLayers = blockers.obstacleLayers });
            }
        }
    }
}
