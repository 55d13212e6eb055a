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
/// Fire, water and tools as a mission scene runs them: fires heat flammables, firefighters pick an
/// action as the action menu does and their tasks run on the frame loop, hoses join the truck's
/// pump, nozzles and hydrants through the GameManager's extinguishing system.
/// </summary>
[Collection("engine")]
public class FireTests
{
    [Fact]
    public void FireHeatsNearbyFlammableUntilItIgnitesAndIsCounted()
    {
        Fire fire = null;
        Flammable crate = null;
        Rigs.Scene(() =>
        {
            Mission();
            fire = Fire(new Vector3(0, 0, 0), 300f);
            crate = Flammable(new Vector3(4, 0, 0));
        });
        UnityHost.Step();
        MissionStatusManager.Instance.MissionRunning = true;
        UnityHost.Run(1f);

        Assert.True(fire.IsBurning);
        Assert.Equal(1, FireManager.Instance.AllBurningObjectCount);
        Assert.Equal(1, crate.firesCount);
        Assert.True(crate.temperature > 0f);
        Assert.False(crate.isBurning);

        UnityHost.Run(15f);

        Assert.True(crate.isBurning);
        Assert.NotNull(crate.GetComponentInChildren<Fire>());
        // The fire the crate caught counts for the win check, not for the score.
        Assert.Equal(2, FireManager.Instance.AllBurningObjectCount);
        Assert.Equal(1, FireManager.Instance.BurningObjectCount);
    }

    [Fact]
    public void FirefighterPutsOutFireWithHandExtinguisher()
    {
        Fire fire = null;
        Crew crew = null;
        Rigs.Scene(() =>
        {
            Mission();
            RegisterHandExtinguisherPrefab();
            crew = Firefighter(new Vector3(0, 0, 0));
            fire = Fire(new Vector3(3, 0, 0), 500f);
        });
        UnityHost.Step();
        MissionStatusManager.Instance.MissionRunning = true;
        UnityHost.Run(0.2f);
        PortableExtinguisher extinguisher = crew.Unit.HandExtinguisher;
        Assert.Equal(500f, extinguisher.ExtinguishantAmount);

        crew.Choose<Extinguish>();
        UnityHost.Run(5f);
        Assert.True(fire.Health < 500f);
        Assert.True(extinguisher.ExtinguishantAmount < 500f);

        UnityHost.Run(10f);

        Assert.False(fire.IsBurning);
        Assert.Equal(0f, fire.Health);
        Assert.False(extinguisher.HasExtinguishant);
        Assert.Equal(0, FireManager.Instance.AllBurningObjectCount);
        Assert.Equal(1, FireManager.Instance.ExtinguishedObjectCount);
        // The extinguisher's tool object was put away when the command ended.
        Assert.Null(crew.Carrier.CurrentCarried);
    }

    [Fact]
    public void HoseFromTruckPumpToNozzlePutsOutFireAndDrainsTank()
    {
        Fire fire = null;
        Crew crew = null;
        PumpObject pump = null;
        Rigs.Scene(() =>
        {
            Mission();
            crew = Firefighter(new Vector3(0, 0, 0));
            pump = Truck(new Vector3(-2, 0, 0));
            fire = Fire(new Vector3(8, 0, 0), 100f);
        });
        UnityHost.Step();
        MissionStatusManager.Instance.MissionRunning = true;
        UnityHost.Run(0.2f);
        float tankBefore = pump.Pump.ExtinguishantAmount;

        crew.Choose<TakeHose>();
        UnityHost.Run(2f);
        NozzleObject nozzle = crew.Carrier.CurrentCarried as NozzleObject;
        Assert.NotNull(nozzle);
        Assert.Same(pump.Pump, nozzle.WaterSource);
        Assert.True(AppManager.Game.ExtinguishingSystem.IsNodeOutputConnected(pump.Pump));
        Assert.NotNull(Object.FindObjectOfType<HoseObject>());

        crew.Choose<Extinguish>();
        UnityHost.Run(8f);

        Assert.False(fire.IsBurning);
        Assert.Equal(0, FireManager.Instance.AllBurningObjectCount);
        // 100 health put out at the pump's power drew 100 from the tank.
        Assert.Equal(tankBefore - 100f, pump.Pump.ExtinguishantAmount, 0);
    }

    [Fact]
    public void SupplyHoseFromHydrantRefillsTruckTank()
    {
        Crew crew = null;
        PumpObject pump = null;
        HydrantObject hydrant = null;
        Rigs.Scene(() =>
        {
            Mission();
            crew = Firefighter(new Vector3(0, 0, 0));
            hydrant = Hydrant(new Vector3(2, 0, 0));
        });
        UnityHost.Run(0.2f);

        crew.Choose<ConnectRefillHoseToHydrant>();
        UnityHost.Run(5f);
        Assert.True(crew.Carrier.CurrentCarried is SupplyHoseObject);
        Assert.True(hydrant.Hydrant.OutputConnected);
        Assert.False(hydrant.Hydrant.CanOutputBeConnected());

        UnityHost.Build(() => pump = Truck(new Vector3(-4, 0, 0)));
        UnityHost.Run(0.2f);
        pump.Pump.ExtinguishantAmount = 100f;

        crew.Choose<ConnectRefillHoseToFiretruck>();
        UnityHost.Run(5f);
        Assert.True(pump.Pump.InputConnected);
        Assert.True(pump.Pump.IsBeingFilled);
        Assert.True(pump.Pump.ExtinguishantAmount > 100f);

        UnityHost.Run(5f);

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

    private static Flammable Flammable(Vector3 position)
    {
        GameObject firePrefab = UnityHost.CreatePrefab("CrateFire");
        firePrefab.AddComponent<SphereCollider>().radius = 1f;
        firePrefab.AddComponent<Fire>();
        firePrefab.AddComponent<FlammableObject>();

        GameObject glowPrefab = UnityHost.CreatePrefab("IgnitionGlow");
        IgnitionEffect effect = glowPrefab.AddComponent<IgnitionEffect>();
        effect.glow = Rigs.Child<ParticleSystem>(glowPrefab, "Glow");
        effect.smoke = Rigs.Child<ParticleSystem>(glowPrefab, "Smoke");

        GameObject crate = new GameObject("Crate");
        crate.transform.position = position;
        crate.AddComponent<SphereCollider>();
        Flammable flammable = crate.AddComponent<Flammable>();
        flammable.firePrefab = firePrefab;
        flammable.glowPrefab = glowPrefab;
        return flammable;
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

    private static HydrantObject Hydrant(Vector3 position)
    {
        GameObject hydrant = new GameObject("Hydrant");
        hydrant.transform.position = position;
        hydrant.AddComponent<SphereCollider>().radius = 0.5f;
        return hydrant.AddComponent<HydrantObject>();
    }

    private static void RegisterHandExtinguisherPrefab()
    {
        GameObject prefab = UnityHost.CreatePrefab("PortableExtinguisher");
        UnityHost.RegisterResource("Prefabs/Tools/PortableExtinguisher", prefab);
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
