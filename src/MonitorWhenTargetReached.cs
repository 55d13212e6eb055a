/*
 * Invokes TargetReached whenever the assigned target transform enters this trigger; other
 * colliders and a null target are ignored.
 */
using System;
using UnityEngine;

public class MonitorWhenTargetReached : MonoBehaviour
{
    public Action TargetReached;
    public Transform target;

    void OnTriggerEnter(Collider other)
    {
        if (target != null && other.transform == target)
        {
            if (TargetReached != null)
                TargetReached();
        }
    }
}
