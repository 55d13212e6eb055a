/*
 * This casts rays from the main camera through screen points against a layer mask, which is
 * Physics.DefaultRaycastLayers unless DefaultLayermask is changed. Every overload ends in the
 * four-argument one, which records the outcome in DidHit and Hit.
 */
using UnityEngine;

namespace Fragment.Utility
{
    public class WorldScreenRaycaster : IScreenRaycaster
    {
        private int _defaultLayermask = Physics.DefaultRaycastLayers;

        public int DefaultLayermask
        {
            get { return _defaultLayermask; }
            set { _defaultLayermask = value; }
        }

        public bool DidHit { get; private set; }

        public RaycastHit Hit { get; private set; }

        public bool Raycast(Vector2 screenPos)
        {
            return Raycast(screenPos, _defaultLayermask);
        }

        public bool Raycast(Vector2 screenPos, int layerMask)
        {
            RaycastHit hit;
            return Raycast(screenPos, out hit, layerMask);
        }

        public bool Raycast(Vector2 screenPos, out RaycastHit hit)
        {
            return Raycast(screenPos, out hit, _defaultLayermask);
        }

        public bool Raycast(Vector2 screenPos, out RaycastHit hit, int layerMask)
        {
            // Without a main camera no ray is cast, so DidHit becomes false and Hit is a default
            // RaycastHit.
            hit = new RaycastHit();
            Camera camera = Camera.main;
            DidHit = camera != null
                && Physics.Raycast(camera.ScreenPointToRay(screenPos), out hit, float.PositiveInfinity, layerMask);
            Hit = hit;
            return DidHit;
        }
    }
}
