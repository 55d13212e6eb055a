using System;
using System.Collections.Generic;
using Fragment.Mobile.Input;
using Fragment.RescueMobile.SelectionSystem;
using Fragment.Utility;
using UnityEngine;

namespace Fragment.RescueMobile
{
    public class TouchReceiver : MonoBehaviour, IDraggable
    {
        /// <summary>
        /// A touch this close to a receiver (in pixels at 720 lines; scaled with the screen)
        /// still reaches it, so small units can be hit with a finger.
        /// </summary>
        private const float PickRadius = 60f;

        private static readonly List<TouchReceiver> Receivers = new List<TouchReceiver>();

        private IDraggable _dragged;

        public event Action Tapped;

        /// <summary>
        /// The selectable unit this receiver belongs to, if any.
        /// </summary>
        public Selectable Selectable
        {
            get { return GetComponentInParent<Selectable>(); }
        }

        void OnEnable()
        {
            if (!Receivers.Contains(this))
            {
                Receivers.Add(this);
            }
        }

        void OnDisable()
        {
            Receivers.Remove(this);
        }

        void OnDestroy()
        {
            Receivers.Remove(this);
        }

        public void Tap()
        {
            Action handler = Tapped;
            if (handler != null)
            {
                handler();
            }
        }

        /// <summary>
        /// The receiver under the screen point: first a UI receiver, then one hit by a ray from the
        /// main camera, else the nearest one on screen within the pick radius. With draggableOnly,
        /// only receivers that hand drags on to something are taken.
        /// </summary>
        public static TouchReceiver GetClosestReceiver(Vector2 screenPos, bool draggableOnly = false)
        {
            if (UICamera.Raycast(screenPos))
            {
                TouchReceiver uiReceiver = UICamera.lastHit.collider.GetComponent<TouchReceiver>();
                if (uiReceiver != null && uiReceiver.Accepts(draggableOnly))
                {
                    return uiReceiver;
                }
            }

            Camera camera = Camera.main;
            if (camera == null)
            {
                return null;
            }

            RaycastHit hit;
            Ray ray = camera.ScreenPointToRay(screenPos);
            if (Physics.Raycast(ray, out hit, float.PositiveInfinity, LayerTools.CreateMask(Layer.TouchReceiver)))
            {
                TouchReceiver hitReceiver = hit.collider.GetComponent<TouchReceiver>();
                if (hitReceiver != null && hitReceiver.Accepts(draggableOnly))
                {
                    return hitReceiver;
                }
            }

            TouchReceiver closest = null;
            float closestDistance = PickRadius * Screen.height / 720f;
            int touchLayer = Layer.TouchReceiver.ToInt();
            foreach (TouchReceiver receiver in Receivers)
            {
                if (receiver == null || receiver.gameObject.layer != touchLayer || !receiver.Accepts(draggableOnly))
                {
                    continue;
                }
                Collider receiverCollider = receiver.collider;
                if (receiverCollider == null || !receiverCollider.enabled)
                {
                    continue;
                }
                Vector3 onScreen = camera.WorldToScreenPoint(receiverCollider.bounds.center);
                if (onScreen.z <= 0f)
                {
                    continue;
                }
                float distance = Vector2.Distance(new Vector2(onScreen.x, onScreen.y), screenPos);
                if (distance <= closestDistance)
                {
                    closest = receiver;
                    closestDistance = distance;
                }
            }
            return closest;
        }

        public bool StartDrag(Vector3 screenPosition)
        {
            _dragged = FindDraggable();
            return _dragged != null && _dragged.StartDrag(screenPosition);
        }

        public void OnDragActive(Vector3 screenPosition)
        {
            if (_dragged != null)
            {
                _dragged.OnDragActive(screenPosition);
            }
        }

        public void OnDropped(Vector3 screenPosition)
        {
            if (_dragged != null)
            {
                _dragged.OnDropped(screenPosition);
            }
            _dragged = null;
        }

        private bool Accepts(bool draggableOnly)
        {
            return isActiveAndEnabled && (!draggableOnly || FindDraggable() != null);
        }

        /// <summary>
        /// The draggable that this receiver's unit moves with (FollowMovementTarget or
        /// MoveWithDrag), found on this object or its parents.
        /// </summary>
        private IDraggable FindDraggable()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (MonoBehaviour behaviour in t.GetComponents<MonoBehaviour>())
                {
                    IDraggable draggable = behaviour as IDraggable;
                    if (draggable != null && !(behaviour is TouchReceiver) && behaviour.enabled)
                    {
                        return draggable;
                    }
                }
            }
            return null;
        }
    }
}
