/*
 * Writes a hint into the attached UILabel: "Draw path to move" when the selection can't act,
 * otherwise the actions that the selected unit's ActionSelector can perform. While enabled it
 * follows SelectionController's selection. For each selection it subscribes to the ActionSelector
 * of the unit's ActionPerformer, so status changes refresh the text. The label is also rebuilt on
 * Start and on every Update.
 */
using System.Text;
using Fragment.RescueMobile.Interaction;
using Fragment.RescueMobile.SelectionSystem;
using UnityEngine;

namespace Fragment.RescueMobile.GUI
{
    [RequireComponent(typeof(UILabel))]
    public class StatusMessageLabel : MonoBehaviour
    {
        private UILabel _label;
        private ActionSelector _selector;

        private ActionSelector Selector
        {
            get { return _selector; }
            set
            {
                // Unsubscribes from the old selector before replacing it so that selector no
                // longer calls back; a null value just clears the subscription.
                UnregisterSelectorEvents();
                _selector = value;
                RegisterSelectorEvents();
            }
        }

        private UILabel Label
        {
            get { _label = _label ?? GetComponent<UILabel>(); return _label; }
        }

        public string CurrentText
        {
            get { return Label.text; }
            private set { Label.text = value; }
        }

        protected virtual void Start()
        {
            UpdateLabel();
        }

        protected virtual void Update()
        {
            UpdateLabel();
        }

        protected virtual void OnEnable()
        {
            // Applies the current selection before subscribing so the label matches it at once.
            // SelectionController.ActiveInstance must exist whenever this is enabled.
            HandleSelectionChanged(SelectionController.ActiveInstance.CurrentSelection);
            RegisterEventHandlers();
        }

        protected virtual void OnDisable()
        {
            UnregisterEventHandlers();
        }

        private void RegisterEventHandlers()
        {
            SelectionController.ActiveInstance.SelectionChanged += HandleSelectionChanged;
        }

        private void UnregisterEventHandlers()
        {
            SelectionController.ActiveInstance.SelectionChanged -= HandleSelectionChanged;
            // The selector reference is kept, but re-enabling reassigns it through the setter,
            // which unsubscribes before subscribing again, so handlers do not pile up.
            UnregisterSelectorEvents();
        }

        void HandleSelectionChanged(Selectable selected)
        {
            // A selection without an ActionPerformer also clears the selector, which brings back
            // the move hint.
            if (selected == null)
            {
                Selector = null;
                return;
            }
            ActionPerformer performer = selected.GetComponent<ActionPerformer>();
            if (performer != null)
                Selector = performer.ActionSelector;
            else
                Selector = null;
        }

        private void RegisterSelectorEvents()
        {
            if (_selector != null)
            {
                _selector.ActionStatusChanged += HandleActionStatusChanged;
            }
        }

        private void UnregisterSelectorEvents()
        {
            if (_selector != null)
            {
                _selector.ActionStatusChanged -= HandleActionStatusChanged;
            }
        }

        void HandleActionStatusChanged(PerformableAction obj)
        {
            UpdateLabel();
        }

        void UpdateLabel()
        {
            if (Selector == null || !Selector.HasPerformableActions)
            {
                Label.text = "Draw path to move";
                return;
            }
            StringBuilder actionNames = new StringBuilder("Actions: ");
            bool isFirst = false;
            foreach (PerformableAction action in Selector.PerformableActions)
            {
                // The flag is false only for the first action, so separators fall between items:
                // actions "Open" and "Climb" give "Actions: Open, Climb".
                if (isFirst)
                    actionNames.Append(", ");
                isFirst = true;
                actionNames.Append(action.Description);
            }
            Label.text = actionNames.ToString();
        }
    }
}
