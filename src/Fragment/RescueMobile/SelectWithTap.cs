/*
 * Sets a selection controller's current selection from a tap's raycast. Taps on GUI-layer objects
 * are ignored and taps on nothing clear the selection. Any other tap selects the tapped object's T
 * component.
 */
using Assets.Plugins.FingerGestures.Scripts.Base;
using Assets.Plugins.FingerGestures.Scripts.Components;
using Fragment.Mobile.Input;
using UnityEngine;

namespace Fragment.RescueMobile
{
	public class SelectWithTap<T> : IGestureHandler<TapGesture>, ITapHandler where T : Component
	{
		private readonly ISelectionController<T> _controller;

		public SelectWithTap(ISelectionController<T> controller)
		{
			_controller = controller;
		}

		public void HandleGesture(TapGesture gesture)
		{
			var raycast = gesture.Raycast;

			if (raycast.GameObject != null && raycast.GameObject.layer == LayerMask.NameToLayer("GUI")) return; 

			if (raycast.GameObject == null)
			{
				_controller.CurrentSelection = null;
				return;
			}

			var component = raycast.GameObject.GetComponent<T>();
			// If the tapped object has no T component, this assigns null and so clears the
			// selection as well.
			_controller.CurrentSelection = component;
		}
	}
}
