/*
 * Connects an IGestureHandler to a recognizer of the matching gesture type on a target object or
 * its children. When the target reports destruction, the connection is removed. The non-generic
 * Map lets callers write the call without naming the gesture type, which is inferred from the
 * handler. A subscription exists only while both the recognizer and the handler are non-null.
 */
using Assets.Plugins.FingerGestures.Scripts.Base;
using UnityEngine;

namespace Fragment.Mobile.Input
{
    public abstract class GestureMapper
    {
        protected GestureMapper() { }

        public static GestureMapper<TGesture> Map<TGesture>(GameObject target, IGestureHandler<TGesture> handler)
            where TGesture : BaseGesture, new()
        {
            return new GestureMapper<TGesture>(target, handler);
        }
    }

    public class GestureMapper<TGesture> : GestureMapper where TGesture : BaseGesture, new()
    {
        private GestureRecognizerTS<TGesture> _recognizer;
        private IGestureHandler<TGesture> _handler;

        /// <summary>
        /// The recognizer is found before RegisterHandler runs, so the subscription can be made
        /// here. A null handler is allowed and can be assigned later through Handler.
        /// </summary>
        public GestureMapper(GameObject target, IGestureHandler<TGesture> handler = null)
        {
            FindRecognizer(target);
            SetObservedObject(target);
            _handler = handler;
            RegisterHandler();
        }

        public IGestureHandler<TGesture> Handler
        {
            get { return _handler; }
            // Moves the subscription from the old handler to the new one. Assigning the same
            // handler again still leaves exactly one subscription.
            set
            {
                UnregisterHandler();
                _handler = value;
                RegisterHandler();
            }
        }

        private void SetObservedObject(GameObject target)
        {
            // Only targets that implement IDestroyedEvent discard the mapper automatically; for
            // any other target, Discard must be called by hand.
            var de = target.GetComponentWithInterface<IDestroyedEvent>();
            if (de != null)
            {
                de.Destroyed += Discard;
            }
        }

        private void FindRecognizer(GameObject target)
        {
            // Takes the first matching recognizer on the target or its children. If none exists,
            // it logs an error and the mapper stays inert.
            _recognizer = target.GetComponentInChildren<GestureRecognizerTS<TGesture>>();
            if (_recognizer == null)
            {
                Debug.LogError("No suitable recognizer found in children", target);
            }
        }

        /// <summary>
        /// With the recognizer set to null, later Handler assignments no longer subscribe anything.
        /// </summary>
        public void Discard()
        {
            UnregisterHandler();
            _recognizer = null;
            _handler = null;
        }

        private void RegisterHandler()
        {
            if (_recognizer != null && _handler != null)
            {
                _recognizer.OnGesture += _handler.HandleGesture;
            }
        }

        private void UnregisterHandler()
        {
            if (_recognizer != null && _handler != null)
            {
                // Removal works because a delegate made from the same handler instance and method
                // equals the one added.
                _recognizer.OnGesture -= _handler.HandleGesture;
            }
        }
    }
}
