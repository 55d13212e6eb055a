/*
 * Casts a screen point for FingerGestures against the NGUI UI camera, the world cameras, or both
 * in a configurable order. The first hit is reported as 3D hit data.
 */
using Assets.Plugins.FingerGestures.Scripts.Components;
using UnityEngine;

namespace Fragment.Mobile.Input
{
    public class NGUIScreenRaycaster : ScreenRaycaster
    {
        public RaycastStyle raycastStyle;

        /// <summary>
        /// `||` short-circuits, so the second cast runs only after the first misses, and only then
        /// overwrites hit. GUIFirst and any unlisted value take the default branch.
        /// </summary>
        public override bool Raycast(Vector2 screenPos, out ScreenRaycastData hitData)
        {
            RaycastHit hit;
            bool isHit = false;

            switch (raycastStyle)
            {
                case RaycastStyle.GUIOnly:
                    isHit = UICast(screenPos, out hit);
                    break;
                case RaycastStyle.WorldFirst:
                    isHit = WorldCast(screenPos, out hit) || UICast(screenPos, out hit);
                    break;
                case RaycastStyle.WorldOnly:
                    isHit = WorldCast(screenPos, out hit);
                    break;
                case RaycastStyle.GUIFirst:
                default:
                    isHit = UICast(screenPos, out hit) || WorldCast(screenPos, out hit);
                    break;
            }
            
            if (isHit)
            {
                hitData = new ScreenRaycastData();
                hitData.Hit3D = hit;
            }
            else
            {
                // On a miss, the caller gets an empty ScreenRaycastData and false.
                hitData = new ScreenRaycastData();
            }

            return isHit;
        }

        private bool WorldCast(Vector2 pos, out RaycastHit hit)
        {
            // Tries each camera in order and stops at the first hit. The `~` turns IgnoreLayerMask
            // into a mask of every other layer.
            foreach (var cam in Cameras)
            {
                var ray = cam.ScreenPointToRay(pos);
                if (Physics.Raycast(ray, out hit, float.PositiveInfinity, ~IgnoreLayerMask))
                {
                    return true;
                }
            }

            hit = new RaycastHit();
            return false;
        }

        private bool UICast(Vector2 pos, out RaycastHit hit)
        {
            if (UICamera.Raycast(pos))
            {
                // UICamera.lastHit holds the result of the UICamera.Raycast just made.
                hit = UICamera.lastHit;
                return true;
            }

            hit = new RaycastHit();
            return false;
        }

        public enum RaycastStyle
        {
            GUIFirst,
            WorldFirst,
            GUIOnly,
            WorldOnly
        }
    }
}
