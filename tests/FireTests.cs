using Fragment;
using Fragment.RescueMobile;
using Fragment.RescueMobile.AI;
using Fragment.RescueMobile.Audio;
using Fragment.RescueMobile.CarrySystem;
using Fragment.RescueMobile.DragPaths;
using Fragment.RescueMobile.FireSimulation;
using Fragment.RescueMobile.GUI;
using Fragment.RescueMobile.Interaction;
using UnityEngine;
using Xunit;
using Crew = Rigs.Crew;

/// <summary>
/// Fire and water in the mission scene: fires heat flammables, hoses join the truck's pump, nozzles
/// and hydrants through the GameManager's extinguishing system; the turret and the truck's hose
/// button are driven on parts of their own.
/// </summary>
[Collection("engine")]
public class FireTests
{
    [Fact]
    public void FireHeatsTheCrateBesideItUntilItIgnitesAndIsCounted()
    {
        Rigs.PlayMission(MissionObjective.Missions.GasLeak_3);
        Fire fire = Object.FindObjectOfType<Fire>();
        Flammable crate = Object.FindObjectOfType<Flammable>();
        Assert.True(fire.IsBurning);
        Assert.Equal(1, crate.firesCount);
        Assert.True(crate.temperature > 0f);
        Assert.False(crate.isBurning);

        Program.Run("wait 70");

        Assert.True(crate.isBurning);
        Assert.NotNull(crate.GetComponentInChildren<Fire>());
        // The fire the crate caught counts for the win check, not for the score.
        Assert.Equal(2, FireManager.Instance.AllBurningObjectCount);
        Assert.Equal(1, FireManager.Instance.BurningObjectCount);
    }

    [Fact]
    public void HoseFromTheTrucksPumpPutsOutFireAndOnceHandedBackTheTruckDrivesAgain()
    {
        Rigs.PlayMission(MissionObjective.Missions.HouseAndVictim_1);
        GameObject truck = GameObject.FindWithTag("FireEngine");
        PumpObject pump = truck.GetComponentInChildren<PumpObject>();
        Fire fire = Object.FindObjectOfType<Fire>();
        Firefighter[] crew = Rigs.Disembark();
        ObjectCarrier carrier = crew[0].RelatedObject.GetComponent<ObjectCarrier>();
        float tankBefore = pump.Pump.ExtinguishantAmount;

        Rigs.DragOver(crew[0].Position, pump.transform.position + new Vector3(2, 0, 0));
        Program.Run("wait 1");
        Program.Run("click TakeHose");
        Program.Run("wait 3");
        NozzleObject nozzle = carrier.CurrentCarried as NozzleObject;
        Assert.NotNull(nozzle);
        Assert.Same(pump.Pump, nozzle.WaterSource);
        Assert.NotNull(Object.FindObjectOfType<HoseObject>());
        Assert.True(truck.GetComponent<RestrictedMovement>().BlockAllMovement);

        Rigs.DragOver(crew[0].Position, fire.transform.position + new Vector3(-4, 0, -1));
        Program.Run("wait 6");
        Program.Run("click Extinguish");
        Program.Run("wait 8");

        Assert.False(fire.IsBurning);
        // 100 health put out at the pump's power drew 100 from the tank.
        Assert.Equal(tankBefore - 100f, pump.Pump.ExtinguishantAmount, 0);
        // The nozzle was handed back: the hose is gone and the truck is free.
        Assert.Null(carrier.CurrentCarried);
        Assert.False(pump.IsConnected());
        Assert.Null(Object.FindObjectOfType<HoseObject>());
        Program.Run("tap " + Rigs.OnScreen(truck.transform.position));
        Rigs.DragOver(truck.transform.position, truck.transform.position + new Vector3(-8, 0, 0));
        Program.Run("wait 6");
        Assert.Equal(-8f, truck.transform.position.x, 0);
    }

    [Fact]
    public void SupplyHoseFromHydrantRefillsTruckTank()
    {
        Rigs.PlayMission(MissionObjective.Missions.HouseAndVictim_1);
        GameObject truck = GameObject.FindWithTag("FireEngine");
        PumpObject pump = truck.GetComponentInChildren<PumpObject>();
        HydrantObject hydrant = Object.FindObjectOfType<HydrantObject>();
        Firefighter[] crew = Rigs.Disembark();
        ObjectCarrier carrier = crew[1].RelatedObject.GetComponent<ObjectCarrier>();
        pump.Pump.ExtinguishantAmount = 100f;

        Rigs.DragOver(crew[1].Position, hydrant.transform.position + new Vector3(1.5f, 0, 0));
        Program.Run("wait 4");
        Program.Run("click ConnectRefillHoseToHydrant");
        Program.Run("wait 4");
        Assert.True(carrier.CurrentCarried is SupplyHoseObject);
        Assert.True(hydrant.Hydrant.OutputConnected);

        Rigs.DragOver(crew[1].Position, truck.transform.position + new Vector3(-2, 0, -1));
        Program.Run("wait 4");
        Program.Run("click ConnectRefillHoseToFiretruck");
        Program.Run("wait 4");
        Assert.Null(carrier.CurrentCarried);
        Assert.True(pump.Pump.InputConnected);
        Assert.True(pump.Pump.IsBeingFilled);
        Assert.True(pump.Pump.ExtinguishantAmount > 100f);

        Program.Run("wait 10");

        Assert.Equal(pump.Pump.MaxAmountOfExtinguishant, pump.Pump.ExtinguishantAmount);
    }

    [Fact]
    public void TruckTurretPutsOutFire()
    {
        Fire fire = null;
        PumpObject pump = null;
        ActionPerformer performer = null;
        ActionSelector selector = null;
        TurretObject turret = null;
        Rigs.Scene(() =>
        {
            Mission();
            pump = Truck(new Vector3(0, 0, 0));
            GameObject truck = pump.transform.parent.gameObject;
            truck.AddComponent<UnitAI>();
            performer = truck.AddComponent<ActionPerformer>();
            GameObject selectorObject = Rigs.Child(truck, "ActionSelector");
            selectorObject.transform.localPosition = Vector3.zero;
            selector = selectorObject.AddComponent<FireEngineActionSelector>();
            selector.autoUpdateCollider = true;
            GameObject turretObject = Rigs.Child(truck, "Turret");
            turretObject.transform.localPosition = new Vector3(0, 2, 0);
            turret = turretObject.AddComponent<TurretObject>();
            fire = Fire(new Vector3(7, 0, 0), 100f);
        });
        UnityHost.Step();
        MissionStatusManager.Instance.MissionRunning = true;

        // As the fire engine turns its turret on: the turret draws from the truck's pump and its
        // extinguish action joins the truck's action selector.
        turret.Pump = pump.Pump;
        selector.Performer = performer;
        performer.ActionSelector = selector;
        ExtinguishWithTurret action = new ExtinguishWithTurret(performer);
        selector.AddAction(action);
        UnityHost.Run(0.2f);
        float tankBefore = pump.Pump.ExtinguishantAmount;

        performer.ForceCheckTargets();
        Assert.True(action.CanBePerformed);

        action.Perform();
        UnityHost.Run(1.5f);
        Assert.True(Quaternion.Angle(turret.transform.localRotation, Quaternion.identity) > 10f);

        UnityHost.Run(10f);

        Assert.False(fire.IsBurning);
        Assert.Equal(0, FireManager.Instance.AllBurningObjectCount);
        Assert.True(pump.Pump.ExtinguishantAmount < tankBefore);
        // The turret is turned back once its targets are done.
        Assert.True(Quaternion.Angle(turret.transform.localRotation, Quaternion.identity) < 1f);
    }

    [Fact]
    public void DisconnectingHosesFreesThePump()
    {
        Crew crew = null;
        PumpObject pump = null;
        DisconnectHosesButton button = null;
        Rigs.Scene(() =>
        {
            Mission();
            crew = Firefighter(new Vector3(0, 0, 0));
            pump = Truck(new Vector3(-2, 0, 0));
            GameObject buttons = new GameObject("VehicleButtons");
            buttons.AddComponent<UIGrid>();
            GameObject buttonObject = Rigs.Child(buttons, "DisconnectHoses");
            button = buttonObject.AddComponent<DisconnectHosesButton>();
        });
        UnityHost.Run(0.2f);
        button.TargetPump = pump;
        RestrictedMovement truck = pump.transform.parent.GetComponent<RestrictedMovement>();

        crew.Choose<TakeHose>();
        UnityHost.Run(2f);
        Assert.True(crew.Carrier.CurrentCarried is NozzleObject);
        Assert.True(pump.IsConnected());
        Assert.True(truck.BlockAllMovement);
        Assert.True(button.gameObject.activeSelf);

        button.PerformAction();
        UnityHost.Run(0.2f);

        Assert.False(pump.IsConnected());
        Assert.False(truck.BlockAllMovement);
        Assert.True(pump.Pump.CanOutputBeConnected());
        Assert.Null(crew.Carrier.CurrentCarried);
        Assert.Null(Object.FindObjectOfType<HoseObject>());
        Assert.False(button.gameObject.activeSelf);
    }

    // ---- Scene parts, as the mission scene and prefabs hold them ----

    private static void Mission()
    {
        Rigs.TopDownCamera();

        UnityHost.RegisterResource("Materials/HoseMaterial", new Material(Shader.Find("Diffuse")));

        Rigs.AudioAndGameManager();
        GameObject mission = new GameObject("Mission");
        mission.AddComponent<MissionStatusManager>();
        mission.AddComponent<MissionController>();
        mission.AddComponent<FireManager>();
        mission.AddComponent<IgnitableManager>();
        mission.AddComponent<MobileMissionStateObjectHolder>();
    }

    private static Fire Fire(Vector3 position, float health)
    {
        GameObject fireObject = new GameObject("Fire");
        fireObject.transform.position = position;
        fireObject.AddComponent<SphereCollider>().radius = 1f;
        Fire fire = fireObject.AddComponent<Fire>();
        fireObject.AddComponent<FlammableObject>();
        fire.Health = health;
        return fire;
    }

    /// <summary>
    /// A fire truck body that can be held in place, with its pump object on it.
    /// </summary>
    private static PumpObject Truck(Vector3 position)
    {
        GameObject truck = new GameObject("Truck");
        truck.transform.position = position;
        truck.AddComponent<RestrictedMovement>();
        truck.AddComponent<Rigidbody>().isKinematic = true;
        GameObject pumpObject = Rigs.Child(truck, "Pump");
        pumpObject.transform.localPosition = Vector3.zero;
        pumpObject.AddComponent<SphereCollider>().radius = 1f;
        return pumpObject.AddComponent<PumpObject>();
    }

    /// <summary>
    /// A firefighter as the fireman prefab holds him: carrier, animator, AI with its hose audio,
    /// action performer and a movement target that carries his action selector.
    /// </summary>
    private static Crew Firefighter(Vector3 position)
    {
        GameObject targetPrefab = Rigs.FiremanTargetPrefab(false);
        GameObject body = Rigs.FiremanBody(position);
        GameObject hoseAudio = Rigs.Child(body, "HoseAudio");
        hoseAudio.AddComponent<AudioSource>();
        body.GetComponent<StaffAI>().hoseAudio = hoseAudio.AddComponent<Nozzle_audio>();
        return Rigs.Enlist(body, Rigs.FiremanControls(body, targetPrefab));
    }
}
