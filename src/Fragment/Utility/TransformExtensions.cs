using System.Collections.Generic;
using UnityEngine;

namespace Fragment.Utility.TransformExtensions
{
    /// <summary>
    /// Hierarchy helpers for transforms.
    /// </summary>
    public static class TransformHierarchyExtensions
    {
        /// <summary>
        /// Destroys every child. The children are detached first, so a grid that is refilled and
        /// repositioned in the same frame no longer counts them.
        /// </summary>
        public static void ClearAllChildren(this Transform transform)
        {
            List<Transform> children = new List<Transform>();
            for (int i = 0; i < transform.childCount; i++)
            {
                children.Add(transform.GetChild(i));
            }
            foreach (Transform child in children)
            {
                child.parent = null;
                Object.Destroy(child.gameObject);
            }
        }

        /// <summary>
        /// Moves the transform under the new parent and keeps its local position, rotation and
        /// scale, so it sits in the new parent as it sat in the old one.
        /// </summary>
        public static void Reparent(this Transform transform, Transform newParent)
        {
            Vector3 localPosition = transform.localPosition;
            Quaternion localRotation = transform.localRotation;
            Vector3 localScale = transform.localScale;
            transform.parent = newParent;
            transform.localPosition = localPosition;
            transform.localRotation = localRotation;
            transform.localScale = localScale;
        }

        /// <summary>
        /// Puts the transform back in its default place: local position zero, no rotation and
        /// scale one.
        /// </summary>
        public static void Reset(this Transform transform)
        {
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            transform.localScale = Vector3.one;
        }
    }
}
