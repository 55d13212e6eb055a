/*
 * Passes an NGUI click to the clicked delegate with this button's stored index, and does nothing
 * when no handler is attached.
 */
using System;
using UnityEngine;

public class MissionRequirementButton : MonoBehaviour {
    public Action<int> clicked;
    public int index;
    public UISprite requirementIcon;

    void OnClick() {
        if(clicked != null)
            clicked(index);
    }
}
