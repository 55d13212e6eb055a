/*
 * Shows its GameObject only while the target Selectable is the current selection. It checks this
 * once in Awake and again on every SelectionChanged event from the shared controller.
 */
using UnityEngine;

namespace Fragment.RescueMobile.SelectionSystem
{
    public class SelectionIndicator : MonoBehaviour
    {
        public Selectable target = null;


        protected SelectionController Controller { get { return SelectionController.ActiveInstance; } }


        private void Awake()
        {
            // The subscription lives from Awake to OnDestroy, so the handler keeps running after
            // this object deactivates itself and can switch it back on.
            Controller.SelectionChanged += HandleSelectionChanged;
            UpdateStatus();
        }

        private void OnDestroy()
        {
            Controller.SelectionChanged -= HandleSelectionChanged;
        }

        private void HandleSelectionChanged(Selectable obj)
        {
            UpdateStatus();
        }

        private void UpdateStatus()
        {
            // With a null target, the indicator is visible only while nothing is selected.
            gameObject.SetActive(target == Controller.CurrentSelection);
        }
    }
}
