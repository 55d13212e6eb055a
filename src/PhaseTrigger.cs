/*
 * Deactivates itself on Awake, then reacts when a player-unit or vehicle collider enters its
 * trigger. In three listed missions it asks MissionController to check the phase; otherwise it
 * ends the phase only when tutorialPhase and mission match the current state.
 */
using UnityEngine;
using System;
using Fragment.Utility;
using Fragment.RescueMobile;

public class PhaseTrigger : MonoBehaviour
{
    private void Awake()
    {
        // The trigger cannot fire until other code reactivates this object.
        gameObject.SetActive(false);
    }
    
    public MissionController.GenericPhases tutorialPhase;
    public MissionObjective.Missions mission;
    public string requiredObjectName;
    public string requiredObjectName2 = String.Empty;
    public bool zoomWhenEnabled;
    
    public void OnTriggerEnter(Collider other)
    {
        switch (LevelStartArguments.Instance.startMission)
        {
            // These missions skip the local phase and mission match, leaving the check to
            // MissionController.
            case MissionObjective.Missions.Challenge_gas_explosion_urban1:
            case MissionObjective.Missions.Challenge_plane_explosion_urban3:
            case MissionObjective.Missions.OilRefineryFire_Ind2:
                if (other.gameObject.layer == LayerTools.ToInt(Layer.PlayerUnit)
                    || other.gameObject.layer == LayerTools.ToInt(Layer.Vehicle))
                {
                    MissionController.Instance.CheckIfTriggerInCorrectPhase();
                }
                break;
            default:
                // The cast compares the enum's underlying value: a tutorialPhase with value 2
                // fires only while phaseIndex is 2.
                if ((int) tutorialPhase == MissionController.Instance.phaseIndex
                    && mission == LevelStartArguments.Instance.startMission)
                {
                    if (other.gameObject.layer == LayerTools.ToInt(Layer.PlayerUnit)
                        || other.gameObject.layer == LayerTools.ToInt(Layer.Vehicle))
                    {
                        MissionController.Instance.MissionPhaseEnded();
                    }
                }
                break;
        }
    }
}
