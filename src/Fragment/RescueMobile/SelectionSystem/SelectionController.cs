/*
 * Process-wide selection state with a lazily created instance. Assigning CurrentSelection handles
 * three cases. Null falls back to the default selection. Re-selecting the current object switches
 * to a nearby Selectable, or halts that unit's movement if none is nearby. Anything else is stored
 * directly. When the selection is stored, it also sets Unit.SelectedUnit from the object's
 * UnitObject and raises SelectionChanged.
 */
using UnityEngine;

namespace Fragment.RescueMobile.SelectionSystem
{
    public class SelectionController
    {
        private static SelectionController _instance;

        public event System.Action<Selectable> SelectionChanged;

        protected virtual void OnSelectionChanged(Selectable obj)
        {
            // Copies the delegate so that a handler unsubscribing concurrently cannot leave it
            // null between the check and the call.
            var handler = SelectionChanged;
            if (handler != null)
                handler(obj);
        }

        public static SelectionController ActiveInstance
        {
            get
            {
                _instance = _instance ?? new SelectionController();
                return _instance;
            }
            // The protected setter lets a derived controller replace the shared instance.
            protected set { _instance = value; }
        }

        private Selectable _currentSelection;
        private Selectable _defaultSelection;
        public Selectable DefaultSelection
        {
            get { return _defaultSelection; }
            set
            {
                // Becomes the current selection only when nothing is selected yet; an existing
                // selection is kept.
                _defaultSelection = value;
                if (CurrentSelection == null)
                    CurrentSelection = value;
            }
        }

        public Selectable CurrentSelection
        {
            get { return _currentSelection; }
            set
            {
                if (value == null)
                {
                    // Null resolves to the default, which may itself be null.
                    value = _defaultSelection;
                }
                else if (value == _currentSelection)
                {
                    // Selecting the current object again switches to the first other Selectable
                    // within range.
                    Selectable newSel = _currentSelection.GetNearestNextSelectable();
                    if (newSel != null)
                    {
                        value = newSel;
                    }
                    else
                    {
                        // With nothing nearby, the selection stays as it is and no event fires. If
                        // the object is moving and has a UnitAI, its task is aborted and the
                        // movement stopped.
                        FollowMovementTarget fmt = value.GetComponent<FollowMovementTarget>();
                        if (fmt != null && fmt.IsMoving)
                        {
                            AI.UnitAI ai = value.GetComponent<AI.UnitAI>();
                            if (ai != null)
                            {
                                ai.AbortCurrentTask();
                                fmt.EmergencyStop();
                            }
                        }
                        return;
                    }
                }

                _currentSelection = value;

                // Unit.SelectedUnit changes only for objects with a UnitObject; it is not cleared
                // when the new selection is null or has none.
                if (_currentSelection != null)
                {
                    UnitObject unitObject = _currentSelection.GetComponent<UnitObject>();
                    if (unitObject != null)
                    {
                        Unit.SelectedUnit = unitObject.CurrentUnit;
                    }
                }

                // Raised even when a null assignment resolves to the already-current default.
                OnSelectionChanged(_currentSelection);
            }
        }

        public void SelectDefault()
        {
            CurrentSelection = DefaultSelection;
        }
    }
}
