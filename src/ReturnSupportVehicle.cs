/*
 * Raises ReturnCurrentVehicle when this enters a trigger tagged SpecialVehicleSpawnPoint, but only
 * after it has once left such a trigger, so starting inside one does not fire.
 */
using UnityEngine;

public class ReturnSupportVehicle : MonoBehaviour {

    public System.Action ReturnCurrentVehicle;
    bool allowReturn = false;

    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "SpecialVehicleSpawnPoint" && allowReturn)
        {
            if( ReturnCurrentVehicle != null)
            {
                ReturnCurrentVehicle();
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "SpecialVehicleSpawnPoint")
        {
            allowReturn = true;
        }
    }
}
