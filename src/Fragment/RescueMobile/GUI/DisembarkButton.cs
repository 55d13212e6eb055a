/*
 * A button that tracks the selected unit and is shown only while that unit is a vehicle with at
 * least one staff member inside. A click raises Clicked, whose handler from Awake calls ExitStaff,
 * but only when MissionController allows disembarking.
 */
using System;
using Fragment.Utility.TransformExtensions;
using UnityEngine;

namespace Fragment.RescueMobile.GUI
{
    public class DisembarkButton : MonoBehaviour
    {
        public event Action Clicked;

        private Vehicle _targetVehicle;

        public Vehicle TargetVehicle
        {
            get { return _targetVehicle; }
            set
            {
                _targetVehicle = value;
                UpdateVisibility();
            }
        }

		void Awake ()
		{
		    // The button follows the selected vehicle, and a click lets its crew out.
		    Unit.SelectionChanged += FollowSelectedVehicle;
		    Clicked += () => TargetVehicle.ExitStaff();
		}

		void OnDestroy ()
		{
		    Unit.SelectionChanged -= FollowSelectedVehicle;
		}

		void FollowSelectedVehicle ()
		{
		    // A null or non-vehicle selection sets TargetVehicle to null, which hides the button.
		    // The subscription lasts from Awake to OnDestroy, so it still arrives while the button
		    // is hidden and can show it again.
		    TargetVehicle = Unit.SelectedUnit as Vehicle;
		}

		void Start ()
		{
		    UpdateVisibility();
		}
		
		void OnClick()
		{
            if (TargetVehicle == null || !MonoSingleton<MissionController>.Instance.AllowDisembark)
            {
                return;
            }
            if (Clicked != null)
                Clicked();
		}
		
		void OnDisable()
		{
            transform.Reset();
		}

        public void UpdateVisibility()
        {
            gameObject.SetActive(TargetVehicle != null && TargetVehicle.GetAllStaffMembersInVehicle().Length > 0);
        }
	}
}
