/*
 * Decides for each drag gesture whether it pans the camera or drags an object, and turns taps into
 * selection. On drag start it picks a handler and keeps it for the later states, then clears it
 * after the end or failure. The handler is the drag-and-drop manager while a mission runs and the
 * finger starts over a touch receiver, and otherwise the main camera's IDragHandler. Init, called
 * from Start, looks up the handlers and subscribes to the public recognizer fields, so those
 * fields must be assigned.
 */
using Assets.Plugins.FingerGestures.Scripts;
using Assets.Plugins.FingerGestures.Scripts.Base;
using Fragment.Mobile.Input;
using Fragment.RescueMobile.GUI;
using Fragment.RescueMobile.SelectionSystem;
using UnityEngine;

namespace Fragment.RescueMobile
{
	public class MobileInputController : MonoBehaviour, IGestureHandler<DragGesture>, IDestroyedEvent, IDragHandler
	{
		private IDragHandler _cameraDrag;
		private DragAndDropManager _pathDrag;
		private IDragHandler _dragHandler;
		private ITapHandler _tapHandler;

		public TapRecognizer tapRecognizer;
		public DragRecognizer dragRecognizer;
		/// <summary>
		/// Raised from OnDestroy; GestureMapper uses it to discard its subscriptions.
		/// </summary>
		public event System.Action Destroyed;
		
		protected virtual void Start()
		{
			Init();
		}
		
		protected virtual void OnDestroy()
		{
			dragRecognizer.OnGesture -= HandleGesture;
            tapRecognizer.OnGesture -= HandleGestureTap;

			if  (Destroyed != null)
			{
				Destroyed();
			}
		}
		
		public void Init()
		{
			InitHandlers();
			dragRecognizer.OnGesture += HandleGesture;
            tapRecognizer.OnGesture += HandleGestureTap;
		}

	    public void HandleGestureTap(TapGesture gesture)
	    {
            // The receiver nearest the tap gets Tap(). If it has a Selectable, that also becomes
            // the current selection.
            var receiver = TouchReceiver.GetClosestReceiver(gesture.Position);

            if (receiver != null)
	        {
	            receiver.Tap();

                if(receiver.Selectable != null)
                    SelectionController.ActiveInstance.CurrentSelection = receiver.Selectable;
            }
		}
		
		private void InitHandlers()
		{
            // Any component on the main camera that implements IDragHandler, such as
            // CameraDragPan.
            _cameraDrag = Camera.main.GetComponent(typeof(IDragHandler)) as IDragHandler;
			_pathDrag = StateObjectHolder.GetActiveStateObjectHolder().GetManager<DragAndDropManager>();
		}
		
		public void HandleGesture(DragGesture gesture)
		{
			switch(gesture.State)
			{
				case GestureRecognitionState.Ended:
				case GestureRecognitionState.Failed:
					HandleGestureEnded(gesture);
					break;
				case GestureRecognitionState.Started:
					HandleGestureStarted(gesture);
					break;
				// In-progress and other states go to the handler chosen at start; if no start was
				// seen, _dragHandler is null and the gesture is ignored.
				default:
				    if (_dragHandler != null)
				    {
                        _dragHandler.HandleGesture(gesture);
				    }
					break;
			}
		}
		
		private void HandleGestureStarted(DragGesture gesture)
		{
			_dragHandler = _cameraDrag;
			// `&&` short-circuits, so the drag-and-drop hit test runs only while a mission is
			// running.
			if (MonoSingleton<MissionStatusManager>.Instance.MissionRunning && _pathDrag.StartDrag(gesture.Position))
			{
				_dragHandler = _pathDrag;
			}
			
			_dragHandler.HandleGesture(gesture);
		}
		
		private void HandleGestureEnded(DragGesture gesture)
		{
			if (_dragHandler != null)
			{
				_dragHandler.HandleGesture(gesture);
			}
			// Cleared so every new gesture has to pick its handler again at Started.
			_dragHandler = null;
		}
	}
}
