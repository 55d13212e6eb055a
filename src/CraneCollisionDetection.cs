/*
 * Reports player units and vehicles entering and leaving this trigger through
 * criticalCollisionDetected, true on entry and false on exit.
 */
using System;
using UnityEngine;
using Fragment.Utility;

public class CraneCollisionDetection : MonoBehaviour
{

    private Collider currentCriticalCollider;

    public Action<bool, Collider> criticalCollisionDetected;

    // Use this for initialization
    void Start()
    {

    }
	
    // Update is called once per frame
    void Update()
    {
	
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == LayerTools.ToInt(Layer.PlayerUnit) || other.gameObject.layer == LayerTools.ToInt(Layer.Vehicle))
        {
            // Objects carrying a MonitorWhenTargetReached component are ignored, and a new
            // qualifying entry overwrites any collider already remembered.
            if (other.gameObject.GetComponent<MonitorWhenTargetReached>() == null)
            {
                currentCriticalCollider = other;
                if (criticalCollisionDetected != null)
                    criticalCollisionDetected(true, other);
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        // Only the remembered collider clears the state, so if two enter in turn, the first one's
        // exit raises nothing.
        if (currentCriticalCollider != null && currentCriticalCollider == other)
        {
            currentCriticalCollider = null;
            if (criticalCollisionDetected != null)
                criticalCollisionDetected(false, other);
        }
    }
}
