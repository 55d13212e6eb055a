/*
 * Combines several path restrictors so that a start point or next point is accepted only when
 * every contained restrictor accepts it. Restrictors are kept in insertion order without
 * duplicates. Evaluation stops at the first refusal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Fragment.RescueMobile.Pathing
{
    /// <summary>
    /// Composite of restrictors. All contained restrictors must return true, otherwise whole object returns false.
    /// </summary>
    public class RestrictorComposite : IComposite<IPathRestrictor>, IPathRestrictor
    {
        private readonly List<IPathRestrictor> _restrictors = new List<IPathRestrictor>();


        public IEnumerable<IPathRestrictor> Elements
        {
            // Returns the live list, so adding or removing while enumerating it throws.
            get { return _restrictors; }
        }

        public int Count
        {
            get { return _restrictors.Count; }
        }

        public bool Add(IPathRestrictor element)
        {
            if (_restrictors.Contains(element))
            {
                // The same restrictor is never added twice; the list stays unchanged.
                return false;
            }

            _restrictors.Add(element);
            return true;
        }

        public bool Remove(IPathRestrictor element)
        {
            return _restrictors.Remove(element);
        }

        public void Clear()
        {
            _restrictors.Clear();
        }

        public bool CanStartPath(Vector3 position)
        {
            // All stops at the first false, so later restrictors are not queried. With no
            // restrictors the result is true.
            return Elements.All(restr => restr.CanStartPath(position));
        }

        public bool IsPathPossible(IPath path, Vector3 nextPos)
        {
            return Elements.All(restr => restr.IsPathPossible(path, nextPos));
        }
    }
}
