/*
 * Chooses the visual model for the saved truck index under "currentFireEngine" when the object
 * wakes. The chosen prefab is added as a child of truckParent, and its lights and tiltable section
 * are copied into the inherited fields. Awake runs before Start, so PrePlacedVehicle's setup later
 * passes these values to the FireEngineObject. An index outside 0–3 adds no model and leaves those
 * fields as they were set on the component.
 */
using UnityEngine;
using Fragment;
using Fragment.RescueMobile;
using Fragment.RescueMobile.Audio;
using Fragment.RescueMobile.AI;


namespace Fragment
{
    public class PrePlacedFireEngine : PrePlacedVehicle<FireEngine>
    {
        public GameObject truckParent;
        public GameObject fireTruck1;
        public GameObject fireTruck2;
        public GameObject fireTruck3;
        public GameObject fireTruck4;


        protected virtual void Awake()
        {
            // Uses the same key as FireEngine.LoadVehicleData, so the model and the stats refer to
            // the same truck.
            int selectedFireTruck = PlayerPrefs.GetInt("currentFireEngine", 0);
            
            GameObject selectedFireTruckPrefab = null;
            switch(selectedFireTruck)
            {
                case 0:
                    selectedFireTruckPrefab = NGUITools.AddChild(truckParent, fireTruck1);
                    break;
                case 1:
                    selectedFireTruckPrefab = NGUITools.AddChild(truckParent, fireTruck2);
                    break;
                case 2:
                    selectedFireTruckPrefab = NGUITools.AddChild(truckParent, fireTruck3);
                    break;
                case 3:
                    selectedFireTruckPrefab = NGUITools.AddChild(truckParent, fireTruck4);
                    break;
                default:
                    break;
            }
            
            if(selectedFireTruckPrefab != null)
            {
                Fragment.RescueMobile.FireEngineInfo info = selectedFireTruckPrefab.GetComponent<Fragment.RescueMobile.FireEngineInfo>();
                if(info != null)
                {
                    topLights = info.emergencyLights;
                    tiltablePart = info.tiltableSection;
                    // Points the model's reference at this object's FollowMovementTarget; if the
                    // reference is missing, only an error is logged.
                    if(info.movTrgRef != null)
                    {
                        info.movTrgRef.MovementTarget = GetComponent<FollowMovementTarget>();
                    }
                    else
                    {
                        Debug.LogError("PrePlacedFireEngine::Awake - can't find object with collider for movement target placement");
                    }
                }
            }
            
            // Called after the model is added, so any wheel search it does can see the new child.
            RotateWheels rw = GetComponent<RotateWheels>();
            if(rw != null)
            {
                rw.FindWheels();   
            }
            
        }
    }
}
