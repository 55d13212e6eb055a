/*
 * Makes a set of ToggleButtons behave as one choice by subscribing to each button's click. It then
 * marks only the clicked id as selected and passes that id on through toggleSelected.
 */
using UnityEngine;
using System;

namespace Fragment.RescueMobile.GUI
{
    public class ToggleGroup : MonoBehaviour
    {

        public ToggleButton[] toggles;

        public Action<int> toggleSelected;

        void Start()
        {
            foreach (ToggleButton t in toggles)
            {
                t.toggleClicked += ToggleClicked;
            }
        }

        void OnDestroy()
        {
            foreach (ToggleButton t in toggles)
            {
                t.toggleClicked -= ToggleClicked;
            }
        }

        public void ToggleClicked(int id)
        {
            // Each toggle is set to match the clicked id. If two toggles share an id, both turn on
            // and toggleSelected fires once for each.
            foreach (ToggleButton t in toggles)
            {
                t.SetState(id == t.id);
                if (t.id == id)
                {
                    if (toggleSelected != null)
                    {
                        toggleSelected(id);
                    }
                }
            }
        }
    }
}
