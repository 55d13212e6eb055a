/*
 * Collects a vehicle's direct child transforms as action points, in hierarchy order. They are read
 * in Awake, or lazily the first time ActionPoints is read if that happens first; children added
 * later are not picked up.
 */
using UnityEngine;
using System.Collections.Generic;

public class VehicleActionPoints : MonoBehaviour
{
    private bool _isInitialized;

    protected List<Transform> _actionPoints;

    public List<Transform> ActionPoints
    {
        get
        {
            if (!_isInitialized)
            {
                Init();
            }

            return _actionPoints;
        }
    }

    protected virtual void Awake()
    {
        Init();
    }

    /// <summary>
    /// Builds a new list on each call, so a second call replaces the list rather than appending to
    /// it.
    /// </summary>
    void Init()
    {
        _actionPoints = new List<Transform>();

        foreach (Transform t in this.transform) {
           _actionPoints.Add(t);
        }

        _isInitialized = true;
    }
}

public class VehicleDisembarkPoints : VehicleActionPoints
{
}

public class VehicleExitPoints : VehicleActionPoints
{
    /// <summary>
    /// Filled separately from ActionPoints; the base class never reads it.
    /// </summary>
    public Transform[] points;
}
