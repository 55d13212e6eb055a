/*
 * Routes a drag to a draggable object. At drag start it picks the current selection if the finger
 * is on it, or otherwise the touch receiver nearest the finger. It forwards finger positions while
 * the drag runs and delivers the drop. Static DragStarted and DragFinished events announce starts
 * and drops. StartDrag(Vector2) is a separate hit test that MobileInputController uses to decide
 * whether a drag belongs here rather than to the camera. DraggedObject is the only per-drag state;
 * Drop and CleanUp set it to null.
 */
using Assets.Plugins.FingerGestures.Scripts.Base;
using Fragment.Mobile.Input;
using Fragment.Utility;
using Fragment.RescueMobile.SelectionSystem;
using UnityEngine;

namespace Fragment.Mobile.Input
{
    public class DragAndDropManager : IGestureHandler<DragGesture>, IManager, IDragHandler
    {
        public delegate void DragDropEvent(IDraggable obj);
        public static event DragDropEvent DragStarted;
        public static event DragDropEvent DragFinished;

        private static readonly LayerMask TargetLayers = LayerTools.CreateMask(Layer.TouchReceiver);

        public bool DragActive
        {
            get { return DraggedObject != null; }
        }

        public IDraggable DraggedObject { get; protected set; }

        public void CleanUp()
        {
            DraggedObject = null;
        }

        /// <summary>
        /// Starts a drag on the IDraggable found on the finger-down selection. FindDraggedObject
        /// sets DraggedObject as a side effect. Unlike StartDrag(DragGesture), the result of
        /// IDraggable.StartDrag is not checked here.
        /// </summary>
        public void HandleFingerDown(FingerDownEvent e)
        {
            Debug.LogError("DragAndDropManager::HandleFingerDown");
            // check if we start dragging the current selected unit
            if (e.Selection == null || !FindDraggedObject(e.Selection))
            {
                return;
            }
            DraggedObject.StartDrag(e.Position);
            OnDragStarted();
        }

        public void HandleGesture(DragGesture gesture)
        {
            switch (gesture.State)
            {
                case GestureRecognitionState.Started:
                    StartDrag(gesture);
                    break;
                case GestureRecognitionState.InProgress:
                    UpdateDrag(gesture);
                    break;
                case GestureRecognitionState.Failed:
                case GestureRecognitionState.Ended:
                    Drop(gesture);
                    break;
                default:
                    Debug.LogWarning("Unhandled gesture state: "+gesture.State);
                    break;
            }
        }

        protected virtual void StartDrag(DragGesture gesture)
        {
            // The current selection wins. SelectClosest is consulted only when the touch is not
            // inside the selection's receiver.
            DraggedObject = SelectCurrent(gesture.Position) ?? SelectClosest(gesture.Position);

            // If IDraggable.StartDrag returns false, DraggedObject stays set. Later updates and
            // the drop still reach it, and DragFinished is raised without an earlier DragStarted.
            if (DraggedObject == null || !DraggedObject.StartDrag(gesture.Position))
            {
                return;
            }
            OnDragStarted();
        }

        protected virtual void UpdateDrag(DragGesture gesture)
        {
            if (DraggedObject != null)
            {
                DraggedObject.OnDragActive(gesture.Position);
            }
        }

        protected virtual void Drop(DragGesture gesture)
        {
            if (DraggedObject != null)
            {
                DraggedObject.OnDropped(gesture.Position);
                OnDragEnded();
            }
            // Set to null in every case, so each gesture starts with no dragged object.
            DraggedObject = null;
        }

        protected virtual bool FindDraggedObject(GameObject go)
        {
            DraggedObject = go.GetComponentWithInterface<IDraggable>();
            return DraggedObject != null;
        }

        protected virtual void OnDragStarted()
        {
            if (DragStarted != null)
            {
                DragStarted(DraggedObject);
            }
        }

        protected virtual void OnDragEnded()
        {
            if (DragFinished != null)
            {
                DragFinished(DraggedObject);
            }
        }

        /// <summary>
        /// Returns false when the UI raycast hits a collider carrying BlockInput. Otherwise it
        /// returns true only if a ray from the main camera hits the TouchReceiver layer. A UI hit
        /// without BlockInput does not stop the world test.
        /// </summary>
        public bool StartDrag(Vector2 screenPosition)
        {
            if (UICamera.Raycast(screenPosition))
            {
                if (UICamera.lastHit.collider.GetComponent<RescueMobile.GUI.BlockInput>())
                {
                    return false;
                }
            }

            RaycastHit hit;
            Ray ray = UnityEngine.Camera.main.ScreenPointToRay(screenPosition);
            return Physics.Raycast(ray, out hit, float.PositiveInfinity, TargetLayers);
        }

        private IDraggable SelectClosest(Vector2 screenPosition)
        {
            return Fragment.RescueMobile.TouchReceiver.GetClosestReceiver(screenPosition, true);
        }

        private IDraggable SelectCurrent(Vector2 screenPosition)
        {
            Selectable currentSelection = SelectionController.ActiveInstance.CurrentSelection;
            if (currentSelection == null)
            {
                return null;
            }

            // The receiver may sit on the selection or on any of its children; without a receiver
            // or collider, nothing is selected.
            RescueMobile.TouchReceiver selectionReceiver = currentSelection.GetComponentInChildren<RescueMobile.TouchReceiver>();
            if (selectionReceiver == null || selectionReceiver.collider == null)
            {
                return null;
            }

            // check if the touch position is inside the current selection
            Ray ray = UnityEngine.Camera.main.ScreenPointToRay(screenPosition);
            RaycastHit hit;

			// The touch counts only if the ray hits the selection's own collider and no UI element
			// lies under the finger.
			if (selectionReceiver.collider.Raycast(ray, out hit, float.PositiveInfinity) && !UICamera.Raycast(screenPosition))
            {
                return selectionReceiver;
            }

            return null;
        }
    }
}
