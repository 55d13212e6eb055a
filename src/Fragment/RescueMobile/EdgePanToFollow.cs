/*
 * Keeps its own object in view by panning the main camera when the object drifts near a screen
 * edge. Each frame the position is converted to viewport coordinates. Each axis is mapped to a pan
 * speed that is zero in the middle band and grows toward the edge, and a non-zero result goes to
 * the CameraDragPan on the main camera.
 */
using UnityEngine;

namespace Fragment.RescueMobile
{
    public class EdgePanToFollow : MonoBehaviour
    {
        #region Private variables
        private Transform _transform;
        #endregion

        #region Inspector variables
        public float verticalPanTreshold = 0.2f;
        public float horizontalPanTreshold = 0.2f;
        public float minPanSpeed = 0.1f;
        public float maxPanSpeed = 0.2f;
        #endregion

        #region Properties
        private Vector3 CurrentPosition
        {
            get
            {
                if (_transform == null)
                {
                    _transform = transform;
                }
                return _transform.position;
            }
            set
            {
                if (_transform == null)
                {
                    _transform = transform;
                }
                _transform.position = value;
            }
        }
        #endregion

        void Update()
        {
            var pos = Camera.main.WorldToViewportPoint(CurrentPosition);

            Vector2 pan = new Vector2(GetPanAmount(pos.x, horizontalPanTreshold), GetPanAmount(pos.y, verticalPanTreshold));

            if (pan != Vector2.zero)
            {
                Camera.main.GetComponent<Fragment.Mobile.Input.CameraDragPan>().ApplyViewportMove(pan);
            }
        }

        float GetPanAmount(float position, float panTreshold)
        {
            // Clamping gives off-screen positions full edge speed. It also means a threshold of 0
            // never enters either band, so the divisions below never divide by zero.
            position = Mathf.Clamp01(position);
            float panTresholdPct = panTreshold;
            if (position < panTresholdPct)
            {
                float posInZone = (panTresholdPct - position) / panTresholdPct;
                // In the low band the result runs from -minPanSpeed at the band's inner edge to
                // -maxPanSpeed at the screen edge. Example: threshold 0.2, min 0.1, max 0.2 and
                // position 0.1 give posInZone 0.5 and a pan of -0.15.
                return -posInZone * (maxPanSpeed - minPanSpeed) - minPanSpeed;
            }
            else if (position > 1 - panTresholdPct)
            {
                float posInZone = (panTresholdPct - (1 - position)) / panTresholdPct;
                // This mirrors the low band, measured from 1. With the same settings, position
                // 0.95 gives posInZone 0.75 and a pan of 0.175.
                return posInZone * (maxPanSpeed - minPanSpeed) + minPanSpeed;
            }
            return 0f;
        }
    }
}
