// Stand-in for the FingerGestures toolbox pinch-zoom component: holds its zoom limits.
using UnityEngine;

namespace Assets.Plugins.FingerGestures.Scripts.Toolbox.Camera
{
    public class TBPinchZoom : MonoBehaviour
    {
        public float minZoomAmount;
        public float maxZoomAmount = 50f;
    }
}
