/*
 * Extends the vehicle view for fire engines with sirens, a water turret, a pump, and optional
 * ladder and crane controllers. Assigning a non-null ladder or crane controller, or activating the
 * turret, registers a matching AI action on the selector of the `FollowMovementTarget` component.
 * At `Start`, missing turret references are taken from a child `FireEngineInfo`, and engine id 3
 * gets its turret activated right away. Setting `CurrentUnit` also makes the vehicle the owner of
 * the disembark area, which resets that area's grid.
 */
using System;
using System.Diagnostics;
using Fragment;
using Fragment.RescueMobile;
using Fragment.RescueMobile.AI;
using Fragment.RescueMobile.Audio;
using UnityEngine;
using Random = UnityEngine.Random;

public class FireEngineObject : VehicleObject
{
    public AudioBase[] sirens;
    public LightManager topLights;
    public GameObject tiltableEngine;
    public GameObject turretBase;
    public GameObject turret;
    public int engineId;

    public SupportVehicleDialog.SpecialVehicleType currentSpecialType = SupportVehicleDialog.SpecialVehicleType.None;

    private PumpObject _pump;

    private TurretObject _turretObject;
    /// <summary>
    /// Every non-null assignment creates and adds a new `RescueVictimFromAbove` action. Assigning
    /// null only clears the controller.
    /// </summary>
    public LadderVehicleController LadderController
    {
        get
        {
            return _ladderController;
        }
        set
        {
            _ladderController = value;
            if (_ladderController != null)
            {
                var selector = GetComponent<FollowMovementTarget>().actionSelector;
                RescueVictimAboveAction = new RescueVictimFromAbove(selector.Performer);
                selector.AddAction(RescueVictimAboveAction);
            }
        }
    }
    /// <summary>
    /// Every non-null assignment adds a new `MoveObstacle` action built for the selector's
    /// performer.
    /// </summary>
    public CraneLiftController CraneController
    {
        get
        {
            return _craneController;
        }
        set
        {
            _craneController = value;
            if (_craneController != null)
            {
                var selector = GetComponent<FollowMovementTarget>().actionSelector;
                MoveObstacleAction = new MoveObstacle(selector.Performer);
                selector.AddAction(MoveObstacleAction);
            }
        }
    }
    public Fragment.RescueMobile.TurretObject TurretObject
    {
        get { return _turretObject; }
    }
    /// <summary>
    /// Found lazily among the children, and also cached in `Start`.
    /// </summary>
    public PumpObject Pump
    {
        get
        {
            if(_pump == null)
            {
                _pump = transform.GetComponentInChildren<PumpObject>();
            }
            return _pump;
        }
    }
    /// <summary>
    /// Reads false when there is no turret base; writes are ignored in that case.
    /// </summary>
    public bool TurretActive
    {
        get
        {
            return turretBase != null && turretBase.activeSelf;
        }
        set
        {
            if (turretBase != null)
            {
                turretBase.SetActive(value); 
            }
        }
    }
    public override Unit CurrentUnit
    {
        get
        {
            return base.CurrentUnit;
        }
        set
        {
            base.CurrentUnit = value;

            _disembarkArea.Owner = CurrentUnit as Vehicle;
        }
    }
    /// <summary>
    /// Picks one clip at random; `Random.Range` with ints excludes the upper bound, so every index
    /// is valid.
    /// </summary>
    public void PlaySiren()
    {
        var index = Random.Range(0, sirens.Length);
        sirens[index].PlayBaseSound();
    }
    /// <summary>
    /// The `FireEngineInfo` values are used only when a turret reference was not set in the
    /// inspector.
    /// </summary>
    protected virtual void Start()
    {
        if (turret == null || turretBase == null)
        {
            var fireEngine = GetComponentInChildren<FireEngineInfo>();
            if (fireEngine != null)
            {
                turret = GetComponentInChildren<FireEngineInfo>().turret;
                turretBase = GetComponentInChildren<FireEngineInfo>().turretBase;
                engineId = fireEngine.id;
                if (engineId == 3)
                {
                    ActivateTurret();
                }
            }
        }

        _pump = transform.GetComponentInChildren<PumpObject>();
    }

    /// <summary>
    /// Calls to this method are compiled out outside the editor. It depends on `_turretObject`,
    /// which only `ActivateTurret` sets.
    /// </summary>
    [ContextMenu("Restore turrent")]
    [Conditional("UNITY_EDITOR")]
    private void RestoreTurrent()
    {
        _turretObject.RestoreRotation();
    }

    [ContextMenu("Activate Turret")]
    public void ActivateTurret()
    {
         TurretActive = true;
        _turretObject = turret.GetOrAddComponent<TurretObject>();
        _turretObject.Pump = GetComponentInChildren<PumpObject>().Pump;

        var selector = GetComponent<FollowMovementTarget>().actionSelector;
        ExtinguishAction = new ExtinguishWithTurret(selector.Performer);
        selector.AddAction(ExtinguishAction);
        
    }

    public ExtinguishWithTurret ExtinguishAction { get; private set; }

    public LadderVehicleController _ladderController;
    public CraneLiftController _craneController;
    public RescueVictimFromAbove RescueVictimAboveAction;
    public MoveObstacle MoveObstacleAction;
}
