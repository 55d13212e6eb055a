/*
 * A tap handler that finds the touch receiver closest to the tap, notifies it, and makes its
 * Selectable, if any, the current selection. Tapping the object that is already selected therefore
 * triggers the controller's re-select behaviour.
 */
using Fragment.Mobile.Input;
using Fragment.RescueMobile;
using Fragment.RescueMobile.SelectionSystem;
using UnityEngine;

namespace Fragment
{
    public class SelectTappedObject : ITapHandler
    {
        public void HandleGesture(TapGesture gesture)
        {
            TouchReceiver touchReceiver = TouchReceiver.GetClosestReceiver(gesture.Position);
            if(touchReceiver != null)
            {
                touchReceiver.Tap();
                // Receivers without a Selectable are still tapped but leave the selection
                // unchanged.
                if (touchReceiver.Selectable != null)
                {
                    SelectionController.ActiveInstance.CurrentSelection = touchReceiver.Selectable;
                }
            }
        }
    }
}
