/*
 * Rebroadcasts this object's drag, pinch and tap recognizers through static events, so listeners
 * such as CameraDragPan subscribe without a reference to the object. Awake fetches or adds the
 * recognizers, OnEnable hooks them, and OnDisable and OnDestroy unhook them. OnSwipe and OnTwist
 * are declared but nothing here raises them.
 */
using Assets.Plugins.FingerGestures.Scripts;
using Assets.Plugins.FingerGestures.Scripts.Base;
using UnityEngine;


namespace Fragment.Mobile.Input
{
    [RequireComponent(typeof(DragRecognizer)), RequireComponent(typeof(TapRecognizer)),
    RequireComponent(typeof(FingerGestures)), RequireComponent(typeof(PinchRecognizer))]
    public class GestureEvents : MonoBehaviour
    {
        private DragRecognizer _dragRecognizer;
        private PinchRecognizer _pinchRecognizer;
        private TapRecognizer _tapRecoqnizer;

        #region GestureEvents
        /// <summary>
        /// These events are static and outlive any instance, so each subscriber has to remove
        /// itself, as CameraDragPan does in OnDisable and OnDestroy.
        /// </summary>
        public static event GestureRecognizerTS<DragGesture>.GestureEventHandler OnDrag;
        public static event GestureRecognizerTS<SwipeGesture>.GestureEventHandler OnSwipe;
        public static event GestureRecognizerTS<TapGesture>.GestureEventHandler OnTap;
        public static event GestureRecognizerTS<PinchGesture>.GestureEventHandler OnPinch;
        public static event GestureRecognizerTS<TwistGesture>.GestureEventHandler OnTwist;
        #endregion
        #region MonoBehaviour Methods
        protected virtual void Awake()
        {
            // Awake runs before OnEnable, so the recognizer fields are set before
            // RegisterEventHandlers uses them.
            InitComponents();
        }

        protected virtual void OnEnable()
        {
            RegisterEventHandlers();
        }

        protected virtual void OnDisable()
        {
            UnregisterEventHandlers();
        }

        protected virtual void OnDestroy()
        {
            UnregisterEventHandlers();
        }

        #endregion

        #region Initialization
        private void InitComponents()
        {
            _dragRecognizer = gameObject.GetOrAddComponent<DragRecognizer>();
            _pinchRecognizer = gameObject.GetOrAddComponent<PinchRecognizer>();
            _tapRecoqnizer = gameObject.GetOrAddComponent<TapRecognizer>();
        }
        #endregion

        #region EventHandlers
        private void RegisterEventHandlers()
        {
            // Removing first keeps repeated enables from double-subscribing. In C#, removing a
            // handler that was never added does nothing.
            UnregisterEventHandlers();

            _dragRecognizer.OnGesture += HandleDragGesture;
            _pinchRecognizer.OnGesture += HandlePinchGesture;
            _tapRecoqnizer.OnGesture += HandleTapGesture;
        }

        private void UnregisterEventHandlers()
        {
            _dragRecognizer.OnGesture -= HandleDragGesture;
            _pinchRecognizer.OnGesture -= HandlePinchGesture;
            _tapRecoqnizer.OnGesture -= HandleTapGesture;
        }

        private void HandleTapGesture(TapGesture gesture)
        {
           // An event with no subscribers is null, hence the check before raising it.
           if(OnTap !=null)
               OnTap(gesture);
        }

        private void HandleDragGesture(DragGesture gesture)
        {
            if (OnDrag != null)
                OnDrag(gesture);
        }

        private void HandlePinchGesture(PinchGesture gesture)
        {
            if (OnPinch != null)
                OnPinch(gesture);
        }
        #endregion
    }
}
