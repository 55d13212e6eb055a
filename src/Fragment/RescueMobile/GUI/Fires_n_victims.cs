using UnityEngine;

namespace Fragment.RescueMobile.GUI {
    /// <summary>
    /// HUD counters for untreated victims and remaining fires, refreshed each time
    /// MissionController raises its static status event.
    /// </summary>
    public class Fires_n_victims : MonoBehaviour
	{
		// show the number of fires remaining	
		public UILabel firesCountLabel;
		// show the number of victims remaining
		public UILabel victimsCountLabel;

		void Start()
		{
            RegisterEventHandlers();
	        // Fills the labels once at start, since the event may not fire until something
	        // changes.
	        Instance_FireOrVictimStatusChanged();
		}

		void OnDestroy()
		{
			// The event is static, so leaving a handler attached after destroy would call into a
			// destroyed object.
			UnregisterEventHandlers();
		}

		private void RegisterEventHandlers()
		{
			// Removing first keeps a second registration from adding the handler twice.
			UnregisterEventHandlers(); // just in case

            MissionController.FireOrVictimStatusChanged    += Instance_FireOrVictimStatusChanged;
		}

		private void UnregisterEventHandlers()
		{
            MissionController.FireOrVictimStatusChanged    -= Instance_FireOrVictimStatusChanged;
		}
	
		private void Instance_FireOrVictimStatusChanged()
		{
			SetVictimsAmount();
			SetFiresCount();
		}
		
		// show the amount of victims remaining
		private void SetVictimsAmount()
		{
			// update the victimsRemaining number using the current victims count
            victimsCountLabel.text = MissionStatusManager.Instance.NumberOfUnTreatedVictims.ToString();
		}
		
		// show the amount of fires remaining
		private void SetFiresCount()
		{
			// update the fireRemaining number using the current fire count
            firesCountLabel.text = MissionStatusManager.Instance.RemainingFiresCount.ToString();
		}
		
		
		public void VictimsClicked()
		{
            MissionStatusManager.Instance.LookNextVictimPosition();
		}
		
		public void FiresClicked()
		{
            MissionStatusManager.Instance.LookNextFirePosition();
		}
	}
}
