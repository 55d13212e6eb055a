/*
 * Builds up heat on a unit from Fire objects whose triggers it is inside, and cools it when none
 * of them is close enough. Trigger callbacks keep the set of nearby fires. FixedUpdate turns each
 * fire's Health and distance into heat, and the Heat setter clamps at zero and raises HeatChanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fragment.RescueMobile.FireSimulation
{
  /// <summary>
  /// Receives heat from fires around it and cools down when no heat is received
  /// </summary>
  public class HeatReceiver : MonoBehaviour
  {
    public event Action<HeatReceiver> HeatChanged;
    private readonly HashSet<Fire> _nearbyFires = new HashSet<Fire>();

    [SerializeField] private float _heat;
    public float cooldownRate = 100.0f;

    public bool IsSafe { get; set; }
    public float Heat
    {
      get
      {
        return _heat;
      }
      set
      {
        // At or below zero the value clamps to zero, and the event fires only on the step that
        // reaches zero; a change within Mathf.Approximately of the current heat raises nothing.
        if (value <= 0.0f)
        {
          if (_heat > 0.0f)
          {
            _heat = 0.0f;
            OnHeatChanged(this);
          }
        }
        else
        {
          if (Mathf.Approximately(value, _heat))
            return;
          _heat = value;
          OnHeatChanged(this);
        }
      }
    }
    public bool IsReceivingHeat { get; private set; }

    /// <summary>
    /// Called each time the heat level changes, so UI elements and gameplay can be updated
    /// </summary>
    /// <param name="obj">The HeatReceiver instance</param>
    protected virtual void OnHeatChanged(HeatReceiver obj)
    {
      var handler = HeatChanged;
      if (handler != null) handler(obj);
    }

    public void OnTriggerEnter(Collider other)
    {
      var fire = other.GetComponent<Fire>();
      if (fire == null) return;
      _nearbyFires.Add(fire);
    }

    void OnTriggerExit(Collider other)
    {
      var fire = other.GetComponent<Fire>();
      if (fire == null) return;
      _nearbyFires.Remove(fire);
    }

    void FixedUpdate()
    {
      // While the mission is stopped or injury is disabled, heat neither rises nor cools.
      if (!MissionStatusManager.Instance.MissionRunning) return;
      if (MissionController.Instance.DisableInjury) return;

      var ourPosition = transform.position;
      bool anyReceiving = false;

      foreach (var fire in _nearbyFires)
      {
        float distance = Vector3.Distance(ourPosition, fire.transform.position);
        // Heat falls off with squared distance: a fire with Health 50 gives 50 / (1 + 2*2) = 10
        // per second at distance 2, which passes the threshold, but only 5 at distance 3.
        float receivedHeatPerSecond = fire.Health / (1 + distance * distance);

        bool receiving = receivedHeatPerSecond >= 10;

        if (!receiving) continue;

        anyReceiving = true;
        Heat += receivedHeatPerSecond * Time.deltaTime;
      }

      IsReceivingHeat = anyReceiving && !IsSafe;
      // Cooling runs when no fire passed the threshold or when IsSafe is set.
      if (!IsReceivingHeat) Heat -= cooldownRate * Time.deltaTime;
    }
  }
}
