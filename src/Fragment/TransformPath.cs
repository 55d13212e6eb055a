/*
 * A path made of sphere-marker Transforms parented under a "Path" GameObject created together with
 * the path. Positions are read live from the Transforms. A cursor tracks the next node to reach
 * and hides each marker as it is passed, and LastNode gives the end point for restrictors. Discard
 * or Destroy removes the container and all markers at once, after which adding nodes only logs an
 * error.
 */
using System.Collections.Generic;
using Fragment.RescueMobile.Pathing;
using Fragment.Utility;
using UnityEngine;

namespace Fragment
{
    public class TransformPath : IHasGameObject, IPath
    {
        private const float NodeIndicatorSize = 0.2f;

        /// <summary>
        /// Index of the next node to reach; it equals the node count once every node has been
        /// reached.
        /// </summary>
        private int _currentNodeIndex = 0;
        private readonly List<Transform> _nodes = new List<Transform>();
        

        public TransformPath()
        {
            GameObject container = new GameObject("Path");
            Parent = container.transform;
        }

        public Transform Parent { get; private set; }

        public int NumberOfNodes
        {
            get { return _nodes.Count; }
        }


        public Vector3[] Nodes
        {
            get
            {
                // Builds a new array on each call from current Transform positions, so moving a
                // marker changes later results.
                var positions = new Vector3[_nodes.Count];
                for (int i = 0; i < _nodes.Count; ++i)
                {
                    positions[i] = _nodes[i].position;
                }

                return positions;
            }
        }


        public IEnumerable<Vector3> RemainingNodes { get; private set; }


        public Vector3 LastNode
        {
            // Throws when the path has no nodes.
            get { return _nodes[_nodes.Count - 1].position; }
        }

        public void AddNode(Vector3 position)
        {
            AddNode(CreateNode(position));
        }

        public void Discard()
        {
            if (Parent != null)
            {
                // Destroying the container takes the child markers with it; the null check makes
                // repeated calls do nothing.
                GameObject.Destroy(Parent.gameObject);
                Parent = null;
            }
        }

        public Vector3 NextNode
        {
            // Once the last node is reached the cursor is past the end, so the final node keeps
            // being returned; with no nodes this throws through LastNode.
            get { return _currentNodeIndex < _nodes.Count ?  _nodes[_currentNodeIndex].position : LastNode; }
        }

        public void NodeReached()
        {
            if (_currentNodeIndex < _nodes.Count)
            {
                // The marker is hidden rather than destroyed, so Nodes still includes nodes
                // already reached.
                _nodes[_currentNodeIndex].renderer.enabled = false;
                _currentNodeIndex++;
            }
        }


        public void AddNode(Transform node)
        {
            // After Discard or Destroy the node is neither parented nor destroyed; it stays where
            // it is.
            if (Parent == null)
            {
                Debug.LogError("Attempting to add nodes to destroyed path");
                return;
            }
            // The marker's localPosition was set while it had no parent, so it equals its world
            // position, and assigning a parent keeps that world position.
            node.parent = Parent;
            _nodes.Add(node);
        }


        public void Destroy()
        {
            // Unlike Discard, this assumes the container still exists.
            GameObject.Destroy(Parent.gameObject);
            Parent = null;
        }


        public GameObject GameObject
        {
            get
            {
                return Parent != null ? Parent.gameObject : null;
            }
        }

        protected virtual Transform CreateNode(Vector3 newPos)
        {
            var nodeTransform = GameObject.CreatePrimitive(PrimitiveType.Sphere).transform;
            nodeTransform.localScale = new Vector3(NodeIndicatorSize, NodeIndicatorSize, NodeIndicatorSize);
            nodeTransform.localPosition = newPos;
            nodeTransform.gameObject.name = "Node";
            // The collider is destroyed rather than disabled; Unity carries out the destruction at
            // the end of the frame.
            GameObject.Destroy(nodeTransform.collider);
            TempFixLighting(nodeTransform);
            return nodeTransform;
        }

        private void TempFixLighting(Transform node)
        {
            // Markers go on the PlayerUnit layer with shadows turned off.
            node.gameObject.layer = Layer.PlayerUnit.ToInt();
            Renderer r = node.renderer;
            if (r != null)
            {
                r.castShadows = false;
                r.receiveShadows = false;
            }
        }
    }
}
