/*
 * Pinch zoom for an orthographic camera; Start takes its zoom limits from TBPinchZoom and disables
 * that component. While two touches are down, Update compares their current spacing with the
 * spacing when the pinch began and scales the orthographic size by that ratio every frame.
 */
using Assets.Plugins.FingerGestures.Scripts.Toolbox.Camera;
using UnityEngine;

// This script disables the FingerGestures pinch zoom and replaces it with
// a very basic pinch zoom gesture for orthographic cameras only

[RequireComponent(typeof(Camera))]
public class WSACameraZoom : MonoBehaviour
{
    private bool _pinching;
    private Vector2 _startPosTouch1 = new Vector2();
    private Vector2 _startPosTouch2 = new Vector2();

    private Camera _camera;
    private float _minZoomAmount;
    private float _maxZoomAmount;
    private float _originalFow;

    void Awake()
    {
        Destroy(this);
    }

    void Start()
    {
        Debug.LogError("WSACameraZoom::Start");
        _camera = gameObject.GetComponent<Camera>();
        TBPinchZoom pinch = gameObject.GetComponent<TBPinchZoom>();
        if (pinch != null)
        {
            // The limits are offsets from the starting size; without TBPinchZoom both stay 0 and
            // the clamp holds the size at its original value.
            _minZoomAmount = pinch.minZoomAmount;
            _maxZoomAmount = pinch.maxZoomAmount;
            pinch.enabled = false;
        }

        if (_camera != null)
        {
            _originalFow = _camera.orthographicSize;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.touchCount == 2)
        {
            if (!_pinching)
            {
                _pinching = true;
                _startPosTouch1 = Input.touches[0].position;
                _startPosTouch2 = Input.touches[1].position;
            }
            else
            {
                var tpd = Vector2.Distance(_startPosTouch1, _startPosTouch2);
                var cpd = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);

                cpd = Mathf.Lerp(cpd, tpd, Time.deltaTime);

                // Spreading the fingers from 200 to 400 pixels gives a ratio near 0.5, which
                // shrinks the size and zooms in. Because the ratio is taken against the starting
                // spacing, a held pinch keeps compounding each frame until the clamp stops it.
                var diff = tpd / cpd;
                
                _camera.orthographicSize = Mathf.Clamp(_camera.orthographicSize * diff, _originalFow + _minZoomAmount, _originalFow + _maxZoomAmount);
            }
        }
        else _pinching = false;
    }
}
