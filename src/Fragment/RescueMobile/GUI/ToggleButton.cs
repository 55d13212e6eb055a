/*
 * A button with a selected look and an idle look. Clicking it while idle reports its id through
 * toggleClicked, and SetState swaps which of the two objects is shown.
 */
using UnityEngine;
using System;

namespace Fragment.RescueMobile.GUI
{
    public class ToggleButton : MonoBehaviour
    {

        public bool selectedActive = false;
        public int id;

        public GameObject activeObj;
        public GameObject idleObj;

        public Action<int> toggleClicked;

        void Start()
        {

            // Syncs the visuals with the selectedActive value set in the inspector.
            CheckStates();

        }

        void OnClick()
        {
            // Clicking the button that is already selected does nothing.
            if (!selectedActive)
            {
                if (toggleClicked != null)
                {
                    toggleClicked(id);
                }
            }
        }

        public void SetState(bool activeState)
        {
            selectedActive = activeState;
            CheckStates();
        }

        void CheckStates()
        {
            activeObj.SetActive(selectedActive);
            idleObj.SetActive(!selectedActive);
        }
    }
}
