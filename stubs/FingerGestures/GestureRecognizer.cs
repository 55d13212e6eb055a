// Stand-in for the FingerGestures plugin's recognizer base classes: read the engine's Input as one
// finger (the first touch, else the mouse), raycast through a ScreenRaycaster and raise gestures.
using Assets.Plugins.FingerGestures.Scripts.Components;
using UnityEngine;

namespace Assets.Plugins.FingerGestures.Scripts.Base
{
    public abstract class GestureRecognizer : MonoBehaviour
    {
        public ScreenRaycaster Raycaster;

        // The gesture is also sent as this message to EventMessageTarget (default: this object)
        // and to the gesture's selection.
        public bool UseSendMessage = true;
        public string EventMessageName;
        public GameObject EventMessageTarget;
        public bool SendMessageToSelection = true;

        private bool _pointerIsTouch;
        private Vector2 _pointerPosition;

        /// <summary>
        /// Reads the finger: true while it is down; position is its screen position (the last
        /// known one on the frame the touch list empties).
        /// </summary>
        protected bool ReadPointer(out Vector2 position)
        {
            if (Input.touchCount > 0)
            {
                Touch touch = Input.GetTouch(0);
                _pointerIsTouch = true;
                _pointerPosition = touch.position;
                position = _pointerPosition;
                return touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled;
            }

            if (_pointerIsTouch)
            {
                _pointerIsTouch = false;
                position = _pointerPosition;
                return false;
            }

            Vector3 mouse = Input.mousePosition;
            _pointerPosition = new Vector2(mouse.x, mouse.y);
            position = _pointerPosition;
            return Input.GetMouseButton(0);
        }

        protected ScreenRaycastData RaycastAt(Vector2 position)
        {
            ScreenRaycaster raycaster = Raycaster != null ? Raycaster : GetComponent<ScreenRaycaster>();
            ScreenRaycastData data;
            if (raycaster != null && raycaster.Raycast(position, out data))
            {
                return data;
            }
            return new ScreenRaycastData();
        }

        protected abstract string DefaultEventMessageName { get; }

        protected void SendGestureMessage(BaseGesture gesture)
        {
            if (!UseSendMessage)
            {
                return;
            }

            string message = string.IsNullOrEmpty(EventMessageName) ? DefaultEventMessageName : EventMessageName;
            GameObject target = EventMessageTarget != null ? EventMessageTarget : gameObject;
            target.SendMessage(message, gesture, SendMessageOptions.DontRequireReceiver);

            if (SendMessageToSelection && gesture.Selection != null && gesture.Selection != target)
            {
                gesture.Selection.SendMessage(message, gesture, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public abstract class GestureRecognizerTS<T> : GestureRecognizer where T : BaseGesture, new()
    {
        public delegate void GestureEventHandler(T gesture);

        public event GestureEventHandler OnGesture;

        protected void RaiseEvent(T gesture)
        {
            if (OnGesture != null)
            {
                OnGesture(gesture);
            }
            SendGestureMessage(gesture);
        }
    }

    /// <summary>
    /// The plugin's manager component; here each recognizer reads Input itself, so it holds
    /// nothing.
    /// </summary>
    public class FingerGestures : MonoBehaviour
    {
    }

    public class FingerDownEvent
    {
        public Vector2 Position { get; set; }

        public GameObject Selection { get; set; }
    }
}
