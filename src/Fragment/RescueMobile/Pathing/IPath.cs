/*
 * A sequence of Vector3 nodes, exposed whole, as the remaining part, and as next and last node;
 * nodes are appended one at a time with AddNode.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Fragment.RescueMobile.Pathing
{
    public interface IPath
    {
        int NumberOfNodes { get; }

        Vector3[] Nodes { get; }

        IEnumerable<Vector3> RemainingNodes { get; }

        Vector3 NextNode { get; }

        Vector3 LastNode { get; }


        void AddNode(Vector3 position);

        void Discard();

        void NodeReached();
    }
}
