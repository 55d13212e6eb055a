/*
 * Adapts the static Unit selection to two selection-controller interfaces: one exposes the
 * selected Unit and one its related UnitObject. Both read and write the single shared
 * Unit.SelectedUnit. The constructor forwards Unit's static SelectionChanged to this instance's
 * event, and CleanUp clears the selection and stops forwarding.
 */
using System;
using UnityEngine;

namespace Fragment.RescueMobile
{
    public class UnitSelectionController 
        : ISelectionController<UnitObject>
        , ISelectionController<Unit>
        , IManager
    {
        #region Events

        /// <summary>
        /// Starts with an empty handler so it can be raised without a null check.
        /// </summary>
        public event Action SelectionChanged = () => { };

        #endregion

        #region Properties

        public UnitSelectionController()
        {
            Unit.SelectionChanged += HandleSelectionChanged;
        }

        UnitObject ISelectionController<UnitObject>.CurrentSelection
        {
            get { return Unit.SelectedUnit != null ? Unit.SelectedUnit.RelatedObject : null; }
            set
            {
                // A null object clears the selection; otherwise the object's CurrentUnit becomes
                // the selected Unit.
                if (value != null)
                {
                    Unit.SelectedUnit = value.CurrentUnit;
                }
                else
                {
                    Unit.SelectedUnit = null;
                }
            }
        }

        #endregion

        #region Methods

        #region Event Handling

        private void HandleSelectionChanged()
        {
            SelectionChanged();
        }

        #endregion
        public void CleanUp()
        {
            Unit.SelectedUnit = null;
            Unit.SelectionChanged -= HandleSelectionChanged;
        }


        public Unit CurrentSelection
        {
            get { return Unit.SelectedUnit; }
            set { Unit.SelectedUnit = value; }
        }


        #endregion
    }
}
