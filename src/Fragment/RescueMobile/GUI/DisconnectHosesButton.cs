using Fragment.RescueMobile.SelectionSystem;
using UnityEngine;
using Fragment.RescueMobile.CarrySystem;

namespace Fragment.RescueMobile.GUI
{
	/// <summary>
	/// Button for disconnecting all hoses and nozzles.
	/// Should be associated with individual pump (not pump controller)
	/// </summary>
	public class DisconnectHosesButton : VehicleActionButton
	{
		/// <summary>
		/// Kept so the selection handler can be removed from the same controller in OnDestroy.
		/// </summary>
		SelectionController _selector;
		PumpObject _targetPump;

		/// <summary>
		/// Pump to monitor.
		/// Used to determine if the button should be visible
		/// </summary>
		public PumpObject TargetPump
		{
			get { return _targetPump; }
			set
			{
				// Handlers are moved from the old pump to the new one, so a pump never keeps
				// calling a button that has stopped watching it.
				UnregisterPumpEvents();
				_targetPump = value;
				RegisterPumpEvents();
				UpdateVisibility();
			}
		}

		/// <inheritdoc />
		public override void Init()
		{
			_selector = SelectionController.ActiveInstance;
			_selector.SelectionChanged += HandleSelectionChanged;
			UpdateVisibility();
		}

		/// <summary>
		/// OnDestroy
		/// Unregister events.
		/// </summary>
		protected virtual void OnDestroy()
		{
			if (_selector != null)
			{
				_selector.SelectionChanged -= HandleSelectionChanged;
			} 

			UnregisterPumpEvents();
		}

		#region Pump event handling

		/// <summary>
		/// Registers the pump events.
		/// </summary>
		void RegisterPumpEvents()
		{
			if (_targetPump != null)
			{
				// Connection changes on the pump refresh visibility without needing a selection
				// change.
				_targetPump.Pump.Connected += UpdateVisibility;
				_targetPump.Pump.Disconnected += UpdateVisibility;
			}
		}

		/// <summary>
		/// Unregisters the pump events.
		/// </summary>
		void UnregisterPumpEvents()
		{
			if (_targetPump != null)
			{
				_targetPump.Pump.Connected -= UpdateVisibility;
				_targetPump.Pump.Disconnected -= UpdateVisibility;
			}
		}
		#endregion

		void UpdateVisibility()
		{
			UpdateVisibility(null);
		}

		/// <inheritdoc />
		public override void UpdateVisibility( UnityEngine.Transform target )
		{
			// The target argument is ignored; visibility depends only on the watched pump having
			// an output connection or a connected input.
			gameObject.SetActive(TargetPump != null && TargetPump.Pump != null && (TargetPump.IsConnected() || TargetPump.Pump.InputConnected));
		}

		void HandleSelectionChanged(Fragment.RescueMobile.SelectionSystem.Selectable selected)
		{
			// A selection with no pump in its children, or no selection, clears the target and
			// hides the button.
			TargetPump = selected != null ? selected.GetComponentInChildren<PumpObject>() : null;
		}
		#region VehicleActionButton methods

		public override void PerformAction()
		{
			DisconnectAllHoses();
		}
		#endregion

		void DisconnectAllHoses()
		{
			if(TargetPump == null || TargetPump.Pump == null) {
				return;
			}

            if(AppManager.Game != null)
			{
            	// The pump is removed from the extinguishing network before its supply hose is
            	// discarded.
            	AppManager.Game.ExtinguishingSystem.DisconnectNode(TargetPump.Pump);
			}

            // Disconnect supply hose
            SupplyHoseObject hose = TargetPump.Pump.SupplyHose;
            if(hose != null)
            {
                // A hose being carried is discarded through its carrier; a loose hose has its
                // object destroyed directly.
                if(hose.CurrentCarrier != null) {
                    hose.CurrentCarrier.Discard();
                }
                else
                {
                    Destroy(hose.gameObject);
                }
                // Cleared last so the pump does not keep a reference to a hose that is being
                // removed.
                TargetPump.Pump.SupplyHose = null;

            }
        }
	}
}
