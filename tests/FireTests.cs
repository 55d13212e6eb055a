using Fragment;
using Fragment.RescueMobile;
using Fragment.RescueMobile.CarrySystem;
using Fragment.RescueMobile.DragPaths;
using Fragment.RescueMobile.FireSimulation;
using UnityEngine;
using Xunit;

/// <summary>
/// Fire and water in the mission scene: fires heat flammables, hoses join the truck's pump, nozzles
/// and hydrants through the GameManager's extinguishing system, and the truck's turret puts out a
/// fire from its button.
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

    /// <summary>
    /// The plane crash's critical crate: cooling it reports to the mission (a victim turns up), and
    /// once the fire beside it ignites it, it explodes, the camera shakes and the mission fails.
    /// </summary>
    [Fact]
    public void CriticalCrateReportsItsCoolingAndItsIgnitionExplodesItAndFailsTheMission()
    {
        Rigs.PlayMission(MissionObjective.Missions.Challenge_Plane_Crash);
        Flammable crate = Object.FindObjectOfType<Flammable>();
        Assert.True(crate.failMissionIfIgnited);
        Firefighter[] crew = Rigs.Disembark();
        int victims = Object.FindObjectsOfType<VictimObject>().Length;
        // From the far side, out of the fire's reach.
        Rigs.Order(crew[0], crate.transform.position + new Vector3(5, 0, 0), 8f, "Extinguish", 1f);
        Assert.Equal(MissionController.GenericPhases.Phase1, MissionController.Instance.CurrentPhaseIndex);
        Assert.Equal(victims + 1, Object.FindObjectsOfType<VictimObject>().Length);

        // The fire heats it again once the extinguisher is empty.
        Vector3 camera = Camera.main.transform.position;
        for (int i = 0; i < 6000 && !crate.isBurning; i++)
        {
            UnityHost.Step();
        }
        UnityHost.Step();
        Assert.NotEqual(camera, Camera.main.transform.position);
        Program.Run("wait 3");

        Assert.False(crate.GetComponentInChildren<ExplosiveObject>().unexplodedState.activeSelf);
        Assert.Equal(MissionStatusManager.MissionFailType.Explosion, MissionStatusManager.Instance.FailType);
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

        Rigs.Order(crew[0], pump.transform.position + new Vector3(2, 0, 0), 1f, "TakeHose", 3f);
        NozzleObject nozzle = carrier.CurrentCarried as NozzleObject;
        Assert.NotNull(nozzle);
        Assert.Same(pump.Pump, nozzle.WaterSource);
        Assert.NotNull(Object.FindObjectOfType<HoseObject>());
        Assert.True(truck.GetComponent<RestrictedMovement>().BlockAllMovement);

        Rigs.Order(crew[0], fire.transform.position + new Vector3(-4, 0, -1), 6f, "Extinguish", 8f);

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

    /// <summary>
    /// The second truck with a bought tank upgrade starts with its own upgraded tank full, and a
    /// hydrant refills it up to that.
    /// </summary>
    [Fact]
    public void TruckStartsWithItsOwnTankAndSupplyHoseFromHydrantRefillsIt()
    {
        Rigs.PlayMission(MissionObjective.Missions.HouseAndVictim_1, () =>
        {
            PlayerPrefs.SetInt("currentFireEngine", 1);
            CurrencyUtility.StoreVehicleUpgradeData(1, new IxberioStatics.FireTruckUpgradeData { tankCapacityIncrease = 0.2f });
        });
        GameObject truck = GameObject.FindWithTag("FireEngine");
        PumpObject pump = truck.GetComponentInChildren<PumpObject>();
        Assert.Equal(1680f, pump.Pump.ExtinguishantAmount, 1);
        HydrantObject hydrant = Object.FindObjectOfType<HydrantObject>();
        Firefighter[] crew = Rigs.Disembark();
        ObjectCarrier carrier = crew[1].RelatedObject.GetComponent<ObjectCarrier>();
        pump.Pump.ExtinguishantAmount = 1000f;

        Rigs.Order(crew[1], hydrant.transform.position + new Vector3(1.5f, 0, 0), 4f, "ConnectRefillHoseToHydrant", 4f);
        Assert.True(carrier.CurrentCarried is SupplyHoseObject);
        Assert.True(hydrant.Hydrant.OutputConnected);

        Rigs.Order(crew[1], truck.transform.position + new Vector3(-2, 0, -1), 4f, "ConnectRefillHoseToFiretruck", 4f);
        Assert.Null(carrier.CurrentCarried);
        Assert.True(pump.Pump.InputConnected);
        Assert.True(pump.Pump.IsBeingFilled);
        Assert.True(pump.Pump.ExtinguishantAmount > 1000f);

        Program.Run("wait 10");

        Assert.Equal(pump.Pump.MaxAmountOfExtinguishant, pump.Pump.ExtinguishantAmount);
    }

    [Fact]
    public void SavedTurretIsMountedAndItsButtonPutsOutTheFireFromTheHeldTruckAndStopHaltsIt()
    {
        Rigs.PlayMission(MissionObjective.Missions.HouseAndVictim_1, () => PlayerPrefs.SetInt("GiveTurret_amount", 1));
        GameObject truck = GameObject.FindWithTag("FireEngine");
        Fire fire = Object.FindObjectOfType<Fire>();
        Program.Run("click TurretButton");
        Assert.True(truck.GetComponent<FireEngineObject>().TurretActive);
        Assert.Equal(0, PlayerPrefs.GetInt("GiveTurret_amount", -1));

        // The truck is parked within the turret's reach of the fire and held there by a hose.
        Program.Run("tap " + Rigs.OnScreen(truck.transform.position));
        Rigs.DragOver(truck.transform.position, new Vector3(2, 0, -2));
        Program.Run("wait 6");
        Firefighter[] crew = Rigs.Disembark();
        Rigs.DragOver(crew[0].Position, crew[0].Position + new Vector3(0.5f, 0, 0));
        Program.Run("click TakeHose");
        Program.Run("wait 2");
        Program.Run("tap " + Rigs.OnScreen(truck.transform.position));

        Program.Run("click TurretExtinguishButton");
        Program.Run("wait 3");
        Program.Run("click StopButton");
        float health = fire.Health;
        Program.Run("wait 2");
        Assert.True(health < 100f);
        Assert.Equal(health, fire.Health);
        Assert.Contains("sprite TurretExtinguishButton", Program.Screen());

        Program.Run("click TurretExtinguishButton");
        Program.Run("wait 10");
        Assert.False(fire.IsBurning);
    }
}
