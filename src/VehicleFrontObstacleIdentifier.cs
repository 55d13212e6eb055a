/*
 * Keeps a list of objects touching the vehicle's front, filtered to a fixed set of layers. Objects
 * are added on trigger or collision entry and removed on exit, and FrontClear reports whether the
 * list is empty.
 */
using System;
using System.Collections.Generic;
using Fragment.Utility;
using UnityEngine;

public class VehicleFrontObstacleIdentifier : MonoBehaviour {

    List<GameObject> objectsOnFrontOfVehicle = new List<GameObject>();

    public bool FrontClear(){
        return (objectsOnFrontOfVehicle.Count == 0);
    }

    void OnTriggerEnter(Collider other)
    {
        if (CheckLayer(other.gameObject))
        {
            // The Contains check stops an object that both triggers and collides from being listed
            // twice, so a single exit clears it.
            if (!objectsOnFrontOfVehicle.Contains(other.gameObject))
            {
                objectsOnFrontOfVehicle.Add(other.gameObject);
            }
        }
    }

    void OnCollisionEnter(Collision other)
    {
        if (CheckLayer(other.gameObject))
        {
            if (!objectsOnFrontOfVehicle.Contains(other.gameObject))
            {
                objectsOnFrontOfVehicle.Add(other.gameObject);
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (CheckLayer(other.gameObject))
        {
            objectsOnFrontOfVehicle.Remove(other.gameObject);
        }
    }

	void OnCollisionExit(Collision other)
	{
        if (CheckLayer(other.gameObject))
        {
            objectsOnFrontOfVehicle.Remove(other.gameObject);
        }
	}

    /// <summary>
    /// Compares the object's layer index with the index LayerTools.ToInt gives for each of eight
    /// named layers; any other layer is ignored.
    /// </summary>
    bool CheckLayer(GameObject obj){
        return obj.layer == LayerTools.ToInt(Layer.Default) ||
            obj.layer == LayerTools.ToInt(Layer.DynamicObstacle) ||
            obj.layer == LayerTools.ToInt(Layer.InvisibleObstacle) ||
            obj.layer == LayerTools.ToInt(Layer.Obstacle) ||
            obj.layer == LayerTools.ToInt(Layer.PlayerUnit) ||
            obj.layer == LayerTools.ToInt(Layer.Wall) ||
            obj.layer == LayerTools.ToInt(Layer.Vehicle) ||
            obj.layer == LayerTools.ToInt(Layer.Victim);
    }

}
