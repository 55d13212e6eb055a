/*
 * One support-vehicle button in the dialog. Click raises VehicleClicked with the button's
 * vehicleType, and a selection listener shows the highlight sprite while a support vehicle is
 * selected.
 */
using System;
using UnityEngine;
using Fragment.RescueMobile.SelectionSystem;

public class SupportVehicleButton : MonoBehaviour
{

    public Action<SupportVehicleDialog.SpecialVehicleType> VehicleClicked;

    public SupportVehicleDialog.SpecialVehicleType vehicleType;

    public UIButton button;

    public GameObject selectedSprite;

    void Start()
    {

        // SelectionController.ActiveInstance must exist by Start, because it is used here without
        // a null check.
        SelectionController.ActiveInstance.SelectionChanged += ActiveInstance_SelectionChanged;
        SetSelectedSprite(false);

    }

    void OnDestroy()
    {
        if (SelectionController.ActiveInstance != null)
        {
            SelectionController.ActiveInstance.SelectionChanged -= ActiveInstance_SelectionChanged;
        }
    }

    void ActiveInstance_SelectionChanged(Selectable obj)
    {
        // A null selection clears the highlight.
        if (obj != null)
        {
            // Any object tagged SupportVehicle highlights every enabled button, not just the one
            // for its type; disabled buttons stay unhighlighted.
            if (obj.tag == "SupportVehicle")
            {

                if (button.isEnabled)
                {
                    SetSelectedSprite(true);
                }
                else
                {
                    SetSelectedSprite(false);
                }

            }
            else
            {
                SetSelectedSprite(false);
            }
        }
        else
        {
            SetSelectedSprite(false);
        }
    }

    private void SetSelectedSprite(bool enable)
    {

        // The highlight sprite is optional; without one, the calls do nothing.
        if (selectedSprite != null)
        {
            selectedSprite.SetActive(enable);
        }

    }

    public void Click()
    {

        if (VehicleClicked != null)
        {
            VehicleClicked(vehicleType);
        }

    }
}
