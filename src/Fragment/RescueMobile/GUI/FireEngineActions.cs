/*
 * Floating action menu for a fire engine. Start finds the engine, anchors the widget to it, calls
 * Init on every child VehicleActionButton, and subscribes to selection changes and to the engine's
 * movement-target status. Each of those events, and each button click, re-runs UpdateVisibility.
 * That method shows or hides the whole menu and, when it is shown, asks each button to update
 * itself against the current selection before repositioning the grid.
 */
using System.Collections;
using System.Collections.Generic;
using Fragment.RescueMobile.SelectionSystem;
using Fragment.Mobile.Input;
using UnityEngine;

namespace Fragment.RescueMobile.GUI
{
	[RequireComponent(typeof(UIWidget))]
    public class FireEngineActions : MonoBehaviour 
    {
        public UIGrid buttonGrid;

        VehicleActionButton[] _buttons;
        Transform _targetTransform;
        MovementTarget _movementTarget;

        /// <summary>
        /// Should this be hidden in the menus that have the default "hide when selected is true"
        /// Defaults to true
        /// </summary>
        public bool onlyShowWhenSelected = true;
		
        /// <summary>
        /// Cause this not to show up when the fire truck is moving
        /// </summary>
        public bool hideWhenMoving = true;
        

        // Use this for initialization
        void Start () 
        {
            // If no engine is found, the component disables itself before subscribing to anything,
            // so OnDestroy has to cope with null fields.
            if (!FindFireEngine())
                return;

            // FindFireEngine only accepts objects that have FollowMovementTarget, so this lookup
            // has a component to read.
            _movementTarget = _targetTransform.GetComponent<FollowMovementTarget>().Target;

            InitButtons();

            GetComponent<UIWidget>().SetAnchor(_targetTransform);

            RegisterEventHandlers();
            UpdateVisibility();
        }
		
        void InitButtons()
        {
            _buttons = GetComponentsInChildren<VehicleActionButton>();
            foreach (var button in _buttons)
            {
                // Subscribing here lets a click re-run the menu's visibility, because OnClick
                // raises Clicked after PerformAction has changed the vehicle's state.
                button.Clicked += HandleButtonClicked;
                button.Init();
            }
        }


        void HandleButtonClicked()
        {
            UpdateVisibility();
        }

		bool FindFireEngine()
		{
			// Find our fire engine
			var vehicles = GameObject.FindGameObjectsWithTag("FireEngine");
			// Takes the first match in FindGameObjectsWithTag order; tagged objects without
			// FollowMovementTarget are treated as props.
			foreach (var engine in vehicles)
			{
				// Skip props vehicles
				if (engine.GetComponent<FollowMovementTarget>() == null)
					continue;

				_targetTransform = engine.transform;
				break;
			}

			// And skip this entire script if we don't find anything
			if (_targetTransform == null)
			{
			    Debug.Log("Could not find fire engine", this);
			    enabled = false;
			    return false;
			}

			return true;
		}
		
		void OnDestroy () 
        {
            UnregisterEventHandlers();
        }
		
		#region Event Handling

        void RegisterEventHandlers()
        {
            SelectionController.ActiveInstance.SelectionChanged += HandleSelectionChanged;
            _movementTarget.StatusChanged += UpdateVisibility;
        }

        void UnregisterEventHandlers()
        {
            SelectionController.ActiveInstance.SelectionChanged -= HandleSelectionChanged;
            if (_movementTarget != null)
                _movementTarget.StatusChanged -= UpdateVisibility;

            if (_buttons == null)
                return;

            foreach (var button in _buttons)
            {
                button.Clicked -= HandleButtonClicked;
            }
        }

        void HandleSelectionChanged(Selectable selected)
        {
            UpdateVisibility();

            if(selected != null)
            {
                // Re-anchors to the new selection after the update, so the menu follows whichever
                // vehicle was picked; a null selection keeps the previous anchor.
                GetComponent<UIWidget>().SetAnchor(selected.transform);
            }
        }

        void UpdateVisibility()
        {
			var selected = SelectionController.ActiveInstance.CurrentSelection;
			bool isSupportVehicle = false;

			if (selected != null && (selected.transform.tag == "SupportVehicle"))
			{
				isSupportVehicle = true;
			}

			// Support vehicles skip the own-engine comparison, since the anchor already follows
			// the selection.
			if (!isSupportVehicle)
			{
				// Example: with both flags true, the menu shows only if this engine is selected
				// and its movement target is not active; with onlyShowWhenSelected false, the
				// selection is ignored.
				bool shouldBeVisible = !onlyShowWhenSelected || (selected != null && selected.transform == _targetTransform);
				shouldBeVisible = shouldBeVisible && (!hideWhenMoving || !_movementTarget.IsActive);

				gameObject.SetActive(shouldBeVisible);

				if(shouldBeVisible)
				{
					UpdateButtons();
				}

			}
			else
			{
				// Any non-null selection counts as selected here, although the moving check still
				// uses this menu's own engine's movement target.
				bool shouldBeVisible = (!onlyShowWhenSelected || selected != null);
				shouldBeVisible = shouldBeVisible && (!hideWhenMoving || !_movementTarget.IsActive);

				gameObject.SetActive(shouldBeVisible);

				if(shouldBeVisible)
				{
					UpdateButtons();
				}
			}      
        }
        
        void UpdateButtons()
        {
            var selected = SelectionController.ActiveInstance.CurrentSelection;
            // With no selection (only when onlyShowWhenSelected is false) the buttons follow this
            // menu's own engine.
            Transform target = selected != null ? selected.transform : _targetTransform;
            foreach (var button in _buttons)
            {
                button.UpdateVisibility(target);
            }
            // Called once after every button has toggled, in addition to the repositions each
            // button triggers from OnEnable and OnDisable.
            buttonGrid.Reposition();
        }

        IEnumerator UpdateGrid()
        {
            yield return null;

            // Execute after everything's been rendered
            yield return new WaitForEndOfFrame();


            buttonGrid.Reposition();
        }
        #endregion

    }
}
