using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finding transforms by name above and below a transform.
/// </summary>
public static class TransformSearchExtensions
{
    /// <summary>
    /// Returns the nearest descendant with the given name (breadth first), or null. Without
    /// recursive only the direct children are searched; without includeInactive inactive
    /// objects and everything below them are skipped.
    /// </summary>
    public static Transform FindByName(this Transform root, string name, bool recursive, bool includeInactive)
    {
        Queue<Transform> open = new Queue<Transform>();
        open.Enqueue(root);
        while (open.Count > 0)
        {
            Transform current = open.Dequeue();
            for (int i = 0; i < current.childCount; i++)
            {
                Transform child = current.GetChild(i);
                if (!includeInactive && !child.gameObject.activeSelf)
                {
                    continue;
                }
                if (child.name == name)
                {
                    return child;
                }
                if (recursive)
                {
                    open.Enqueue(child);
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the transform itself or its nearest ancestor with the given name, or null.
    /// </summary>
    public static Transform FindParent(this Transform transform, string name)
    {
        Transform current = transform;
        while (current != null)
        {
            if (current.name == name)
            {
                return current;
            }
            current = current.parent;
        }
        return null;
    }
}
