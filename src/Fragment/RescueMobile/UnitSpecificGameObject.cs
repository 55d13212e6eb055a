/*
 * Shows a game object only while its Owner is the currently selected unit, and hides it otherwise.
 * It subscribes to the selection controller's SelectionChanged event in Start and unsubscribes in
 * OnDestroy. It rechecks visibility whenever the owner or the selection changes.
 */
using UnityEngine;

namespace Fragment.RescueMobile
{
    /// <summary>
    /// An object specific to a unit, will only be visible for that unit.
    /// </summary>
    public class UnitSpecificGameObject : MonoBehaviour
    {
        private UnitSelectionController _unitSelector;
        private Unit _owner;

        protected virtual void Start()
        {
            RegisterEventHandlers();
            UpdateStatus();
        }

        protected virtual void OnDestroy()
        {
            UnregisterEventHandlers();
        }

        public Unit Owner
        {
            get{return _owner;}
            set
            {
                _owner = value;
                UpdateStatus();
            }
        }

        protected UnitSelectionController UnitSelector
        {
            get
            {
                // The controller is looked up from the active state holder and cached; while the
                // lookup returns null, it is repeated on each access.
                _unitSelector = _unitSelector ?? StateObjectHolder.GetActiveStateObjectHolder().GetManager<UnitSelectionController>();
                return _unitSelector;
            }
        }

        void RegisterEventHandlers()
        {
            // Removing the handler first keeps a repeated call from subscribing twice.
            UnregisterEventHandlers();
            if(UnitSelector != null)
            {
                UnitSelector.SelectionChanged += OnSelectionChanged;
            }
        }

        void UnregisterEventHandlers()
        {
            if (UnitSelector != null)
                UnitSelector.SelectionChanged -= OnSelectionChanged;
        }

        void OnSelectionChanged()
        {
            UpdateStatus();
        }

        void UpdateStatus()
        {
            // With no owner or no controller, the object stays hidden.
            gameObject.SetActive(Owner != null && UnitSelector != null && UnitSelector.CurrentSelection == Owner);
        }
    }
}
