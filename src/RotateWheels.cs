using System.Collections.Generic;
using Fragment.RescueMobile;
using UnityEngine;

/// <summary>
/// Spins the wheels of the player's fire engine as fast as the engine drives. FindWheels rescans
/// the hierarchy after the chosen truck model has been added under the engine.
/// </summary>
public class RotateWheels : MonoBehaviour
{
    public float wheelRadius = 0.5f;

    private readonly List<Transform> _wheels = new List<Transform>();
    private FollowMovementTarget _mover;

    void Start()
    {
        _mover = GetComponent<FollowMovementTarget>();
        if (_wheels.Count == 0)
            FindWheels();
    }

    /// <summary>
    /// Every transform below the engine whose name holds "tire" or "wheel", in any case.
    /// </summary>
    public void FindWheels()
    {
        _wheels.Clear();
        foreach (Transform child in GetComponentsInChildren<Transform>(true))
        {
            if (child == transform)
                continue;

            string name = child.name.ToLower();
            if (name.Contains("tire") || name.Contains("wheel"))
                _wheels.Add(child);
        }
    }

    void Update()
    {
        if (_mover == null || _wheels.Count == 0)
            return;

        // One turn per wheel circumference driven.
        float degrees = _mover.CurrentSpeed * Time.deltaTime / (2f * Mathf.PI * wheelRadius) * 360f;
        foreach (Transform wheel in _wheels)
        {
            if (wheel != null)
                wheel.Rotate(new Vector3(degrees, 0f, 0f));
        }
    }
}
