// Stand-in for the FingerGestures plugin's ScreenRaycaster: Physics.Raycast through its cameras.
using UnityEngine;

namespace Assets.Plugins.FingerGestures.Scripts.Components
{
    public struct ScreenRaycastData
    {
        public RaycastHit Hit3D;

        public GameObject GameObject
        {
            get { return Hit3D.collider != null ? Hit3D.collider.gameObject : null; }
        }
    }

    public class ScreenRaycaster : MonoBehaviour
    {
        // Empty means Camera.main (filled in at Start).
        public Camera[] Cameras;
        public LayerMask IgnoreLayerMask;

        protected virtual void Start()
        {
            if (Cameras == null || Cameras.Length == 0)
            {
                Cameras = new Camera[] { Camera.main };
            }
        }

        public virtual bool Raycast(Vector2 screenPos, out ScreenRaycastData hitData)
        {
            hitData = new ScreenRaycastData();
            Camera[] cameras = (Cameras == null || Cameras.Length == 0) ? new Camera[] { Camera.main } : Cameras;
            foreach (Camera cam in cameras)
            {
                if (cam == null)
                {
                    continue;
                }
                RaycastHit hit;
                if (Physics.Raycast(cam.ScreenPointToRay(screenPos), out hit, float.PositiveInfinity, ~IgnoreLayerMask))
                {
                    hitData.Hit3D = hit;
                    return true;
                }
            }
            return false;
        }
    }
}
