// Stand-in for the FingerGestures plugin's drag, tap and pinch recognizers.
using Assets.Plugins.FingerGestures.Scripts.Base;
using UnityEngine;

namespace Assets.Plugins.FingerGestures.Scripts
{
    /// <summary>
    /// Started when a pressed finger moves past MoveTolerance pixels, InProgress while it moves,
    /// Ended on release. DeltaMove is refreshed every frame (zero when the finger rests).
    /// </summary>
    public class DragRecognizer : GestureRecognizerTS<DragGesture>
    {
        public float MoveTolerance = 5f;

        private readonly DragGesture _gesture = new DragGesture();
        private bool _pressed;
        private bool _active;
        private Vector2 _lastPosition;

        protected override string DefaultEventMessageName
        {
            get { return "OnDrag"; }
        }

        void Update()
        {
            Vector2 position;
            bool down = ReadPointer(out position);

            if (!_pressed)
            {
                if (down)
                {
                    _pressed = true;
                    _active = false;
                    _lastPosition = position;
                    _gesture.StartPosition = position;
                    _gesture.Raycast = RaycastAt(position);
                    _gesture.StartSelection = _gesture.Raycast.GameObject;
                    _gesture.Selection = _gesture.StartSelection;
                }
                return;
            }

            if (down)
            {
                if (!_active)
                {
                    if ((position - _gesture.StartPosition).magnitude >= MoveTolerance)
                    {
                        _active = true;
                        Track(position, position - _gesture.StartPosition);
                        _gesture.State = GestureRecognitionState.Started;
                        RaiseEvent(_gesture);
                    }
                }
                else
                {
                    Vector2 delta = position - _lastPosition;
                    Track(position, delta);
                    if (delta.sqrMagnitude > 0)
                    {
                        _gesture.State = GestureRecognitionState.InProgress;
                        RaiseEvent(_gesture);
                    }
                }
                return;
            }

            _pressed = false;
            if (_active)
            {
                _active = false;
                Track(position, position - _lastPosition);
                _gesture.State = GestureRecognitionState.Ended;
                RaiseEvent(_gesture);
            }
        }

        private void Track(Vector2 position, Vector2 delta)
        {
            _gesture.Position = position;
            _gesture.DeltaMove = delta;
            _gesture.TotalMove = position - _gesture.StartPosition;
            _lastPosition = position;
        }
    }

    /// <summary>
    /// Raises a tap (State Ended) when a finger is pressed and released within MaxDuration
    /// seconds, having moved less than MoveTolerance pixels.
    /// </summary>
    public class TapRecognizer : GestureRecognizerTS<TapGesture>
    {
        /// <summary>
        /// This stub recognizes single taps only; the plugin's TapRecognizer can also be set to
        /// need several taps, as for a double tap, and has no such setting here.
        /// </summary>
        public float MoveTolerance = 10f;
        public float MaxDuration = 0.5f;

        private bool _pressed;
        private float _pressTime;
        private Vector2 _pressPosition;

        protected override string DefaultEventMessageName
        {
            get { return "OnTap"; }
        }

        void Update()
        {
            Vector2 position;
            bool down = ReadPointer(out position);

            if (down)
            {
                if (!_pressed)
                {
                    _pressed = true;
                    _pressTime = Time.realtimeSinceStartup;
                    _pressPosition = position;
                }
                return;
            }

            if (!_pressed)
            {
                return;
            }
            _pressed = false;

            if (Time.realtimeSinceStartup - _pressTime > MaxDuration
                || (position - _pressPosition).magnitude > MoveTolerance)
            {
                return;
            }

            var gesture = new TapGesture();
            gesture.State = GestureRecognitionState.Ended;
            gesture.StartPosition = _pressPosition;
            gesture.Position = position;
            gesture.Raycast = RaycastAt(_pressPosition);
            gesture.StartSelection = gesture.Raycast.GameObject;
            gesture.Selection = gesture.StartSelection;
            RaiseEvent(gesture);
        }
    }

    /// <summary>
    /// Only subscribed to by the game; nothing reads a pinch, so it recognizes nothing.
    /// </summary>
    public class PinchRecognizer : GestureRecognizerTS<PinchGesture>
    {
        /// <summary>
        /// Unlike the plugin's PinchRecognizer, which reports two fingers moving together or apart,
        /// this stub has no Update, so it never raises an OnPinch event.
        /// </summary>
        protected override string DefaultEventMessageName
        {
            get { return "OnPinch"; }
        }
    }
}
