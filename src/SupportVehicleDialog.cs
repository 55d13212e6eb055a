/*
 * Dialog that spawns one special support vehicle at a time. The buttons start disabled until
 * GameStarted or an allowed-types change turns them on. A click spawns the vehicle at the tagged
 * spawn point, and the other buttons stay disabled until the vehicle reports its return.
 * SetButtonsEnabled decides which buttons may turn on: it uses the mission's defaults, replaced by
 * any non-empty list sent from MissionController. Random levels ignore the list.
 */
using UnityEngine;
using Fragment.RescueMobile;

public class SupportVehicleDialog : MonoBehaviour
{
    public GameObject scrollView;
    public SupportVehicleButton[] buttons;

    public SpecialVehicleType currentType;

    public GameObject currentVehicle;
    public GameObject fireTruckBasePrefab;

    public SpecialVehicleType[] allowedSpecialTypes;

    public enum SpecialVehicleType { None, Ladder, Ambulance, Crane, WaterCarrier }

    // Use this for initialization
    void Start()
    {

        // Shown only in Stormfront from scene 12 onward, but always shown in the editor.
        scrollView.SetActive(
            Fragment.RescueMobile.LevelStartArguments.Instance.GameMode == MenuRotator.GameMode.Stormfront &&
            Fragment.RescueMobile.LevelStartArguments.Instance.sceneNumber >= 12);
        if (Application.isEditor)
        {
            scrollView.SetActive(true);
        }
        SetButtonsEnabled(false);
        foreach (SupportVehicleButton b in buttons)
        {
            b.VehicleClicked += VehicleClicked;
        }
        MissionController.allowedVehicleTypesChanged += AllowedTypesChanged;
    }

    public void StartTween()
    {
        var ts = GetComponent<TweenScale>();
        if (ts != null)
        {
            ts.enabled = true;
        }
    }

    void AllowedTypesChanged(SpecialVehicleType[] alloweds)
    {
        allowedSpecialTypes = alloweds;
        // While a vehicle is out, the new list is stored but the buttons stay as they are.
        if (currentType == SpecialVehicleType.None)
        {
            SetButtonsEnabled(true);
        }
    }

    void OnDestroy()
    {
        foreach (SupportVehicleButton b in buttons)
        {
            b.VehicleClicked -= VehicleClicked;
        }
        MissionController.allowedVehicleTypesChanged -= AllowedTypesChanged;

    }

    public void GameStarted()
    {
        SetButtonsEnabled(true);
    }

    public void SetButtonsEnabled(bool enabled)
    {

        SpecialVehicleType[] allows = MissionObjective.AllowedSpecialVehiclesForMission(Fragment.RescueMobile.LevelStartArguments.Instance.startMission);

        if (allowedSpecialTypes != null && allowedSpecialTypes.Length > 0)
        {
            allows = allowedSpecialTypes;
        }

        foreach (SupportVehicleButton b in buttons)
        {
            if (Fragment.RescueMobile.LevelStartArguments.Instance.startLevelAsRandom)
            {
                b.button.isEnabled = enabled;
            }
            else if (allows != null && allows.Length > 0)
            {
                // When a list applies, types not in it stay disabled even if enabled is true;
                // listed types follow enabled.
                b.button.isEnabled = false;
                foreach (var s in allows)
                {
                    if (s == b.vehicleType)
                    {
                        if (enabled)
                            b.button.isEnabled = true;
                        break;
                    }
                }
            }
            else
            {
                b.button.isEnabled = enabled;
            }
        }
    }

    public void VehicleClicked(SpecialVehicleType vType)
    {
        foreach (SupportVehicleButton b in buttons)
        {
            // Only the clicked type's button stays usable after any click.
            b.button.isEnabled = (b.vehicleType == vType);
        }
        if (currentType == SpecialVehicleType.None)
        {
            GameObject spawnpoint = GameObject.FindGameObjectWithTag("SpecialVehicleSpawnPoint");
            if (spawnpoint != null)
            {
                currentType = vType;
                currentVehicle = Instantiate(fireTruckBasePrefab, spawnpoint.transform.position, spawnpoint.transform.rotation) as GameObject;
                currentVehicle.GetComponent<Fragment.RescueMobile.InvokableSupportVehicle>().Initialize(vType);
                Camera.main.GetComponent<Fragment.Mobile.Input.CameraDragPan>().LookTo(currentVehicle.transform.position);

                // Polls every 0.75 s until the vehicle has a FireEngineObject component, then
                // selects it.
                InvokeRepeating("SelectWhenReady", 0.75f, 0.75f);

                currentVehicle.GetComponent<ReturnSupportVehicle>().ReturnCurrentVehicle += ReturnCurrentVehicle;

                // The mission is told, and an analytics event with vehicle, level, mission and
                // random flag is logged through FlurryTracker.
                MissionController.Instance.SupportVehicleInitiated(currentType);

                // DLC Support Vehicle initiated
                System.Collections.Generic.Dictionary<string, string> evParams = new System.Collections.Generic.Dictionary<string, string>();
                evParams.Add("VehicleId", vType.ToString());
                evParams.Add("Level", Fragment.RescueMobile.LevelStartArguments.Instance.sceneNumber.ToString());
                evParams.Add("Mission", Fragment.RescueMobile.LevelStartArguments.Instance.startMission.ToString());
                evParams.Add("IsRandom", Fragment.RescueMobile.LevelStartArguments.Instance.startLevelAsRandom.ToString());
                Fragment.RescueMobile.Tracking.FlurryTracker.LogEvent("DLC_SUPPORT_VEHICLE_INITIATED", evParams, false);
            }
            else
            {
                // With no spawn point, the buttons are enabled again so the player is not locked
                // out.
                SetButtonsEnabled(true);
            }
        }
        else if (currentType == vType && currentVehicle != null)
        {
            Camera.main.GetComponent<Fragment.Mobile.Input.CameraDragPan>().LookTo(currentVehicle.transform.position);
            Fragment.RescueMobile.SelectionSystem.SelectionController.ActiveInstance.CurrentSelection = currentVehicle.GetComponent<Fragment.RescueMobile.SelectionSystem.Selectable>();
        }
        else
        {
            Debug.LogError("SupportVehicleDialog::VehicleClicked - something weird happened, shouldn't be able to get here");
        }
    }

    private void SelectWhenReady()
    {
        if (currentVehicle.GetComponent<FireEngineObject>() != null)
        {
            CancelInvoke("SelectWhenReady");
            Fragment.RescueMobile.SelectionSystem.SelectionController.ActiveInstance.CurrentSelection = currentVehicle.GetComponent<Fragment.RescueMobile.SelectionSystem.Selectable>();
        }
    }

    void ReturnCurrentVehicle()
    {
        if (currentType == SpecialVehicleType.WaterCarrier)
        {
            // Sending back a water carrier also notifies the mission.
            MissionController.Instance.WaterTankerSentBack();
        }

        // The handler is detached before the vehicle is destroyed. The type is then reset to None,
        // which lets the next click spawn again.
        currentVehicle.GetComponent<ReturnSupportVehicle>().ReturnCurrentVehicle -= ReturnCurrentVehicle;
        Destroy(currentVehicle);
        currentType = SpecialVehicleType.None;
        SetButtonsEnabled(true);
        Fragment.RescueMobile.SelectionSystem.SelectionController.ActiveInstance.CurrentSelection = null;
    }
}
