using System.Collections.Generic;
using Fragment;
using Fragment.RescueMobile;
using Fragment.RescueMobile.AI;
using Fragment.RescueMobile.Audio;
using Fragment.RescueMobile.CarrySystem;
using Fragment.RescueMobile.FireSimulation;
using Fragment.RescueMobile.Interaction;
using UnityEngine;
using Xunit;
using Crew = Rigs.Crew;

/// <summary>
/// Unit tasks run as a mission scene runs them: the firefighter's action selector finds its
/// targets through its trigger, the player picks an action (as the action menu does), the
/// ActionPerformer performs it and UnitAI runs the resulting tasks on the frame loop.
/// </summary>
[Collection("engine")]
public class TaskTests
{
    [Fact]
    public void FirefighterCarriesVictimToRescueAreaAndHandsItOver()
    {
        StateObjectHolder holder = null;
        Crew crew = null;
        VictimObject victim = null;
        Rigs.Scene(() =>
        {
            holder = MissionHolder();
            crew = Firefighter(new Vector3(0, 0, 0));
            victim = Rigs.Victim(new Vector3(1.5f, 0, 0), "lying");
            RescueArea(new Vector3(30, 0, 0));
        });
        UnityHost.Run(0.2f);
        VictimManager victims = holder.GetManager<VictimManager>();
        Assert.Equal(1, victims.VictimCount);

        crew.Choose<PickUpVictim>();
        UnityHost.Run(2f);
        Assert.Same(victim, crew.Carrier.CurrentCarried);
        Assert.True(victim.IsCarried);
        Assert.True(crew.Performer.IsBusy);

        // Walking next to the rescue area: the hand-over is performed on its own.
        crew.Unit.Position = new Vector3(28, 0, 0);
        UnityHost.Run(2f);

        Assert.True(victim.Victim.IsStable);
        Assert.Null(crew.Carrier.CurrentCarried);
        Assert.False(crew.Performer.IsBusy);
        Assert.Equal(1, victims.StableVictimsCount);
        Assert.True(victims.AreAllVictimsStable);
    }

    [Fact]
    public void CarriedVictimIsDroppedOnCommand()
    {
        Crew crew = null;
        VictimObject victim = null;
        Rigs.Scene(() =>
        {
            MissionHolder();
            crew = Firefighter(new Vector3(0, 0, 0));
            victim = Rigs.Victim(new Vector3(1.5f, 0, 0), "lying");
        });
        UnityHost.Run(0.2f);
        crew.Choose<PickUpVictim>();
        UnityHost.Run(2f);
        Assert.True(victim.IsCarried);

        crew.Unit.Position = new Vector3(10, 0, 5);
        UnityHost.Run(0.2f);
        crew.Choose<DropVictim>();
        UnityHost.Run(2f);

        Assert.False(victim.IsCarried);
        Assert.Null(crew.Carrier.CurrentCarried);
        Assert.False(crew.Performer.IsBusy);
        Assert.False(victim.Victim.IsStable);
        Assert.Equal(10f, victim.transform.position.x, 1);
    }

    [Fact]
    public void AxeBreaksObstruction()
    {
        Crew crew = null;
        BreakableObject door = null;
        Rigs.Scene(() =>
        {
            MissionHolder();
            AxePrefab();
            crew = Firefighter(new Vector3(0, 0, 0));
            GameObject doorObject = new GameObject("Door");
            doorObject.transform.position = new Vector3(2, 0, 0);
            doorObject.AddComponent<BoxCollider>();
            door = doorObject.AddComponent<BreakableObject>();
            // He swings from the spot in front of the door.
            door.animationPoint = new GameObject("SwingPoint").transform;
            door.animationPoint.parent = doorObject.transform;
            door.animationPoint.localPosition = new Vector3(-1, 0, 1);
        });
        UnityHost.Run(0.2f);
        Assert.Equal(1, ObstacleManager.Instance.GetAllObstaclesCount());

        crew.Choose<BreakObstriction>();
        UnityHost.Run(8f);

        Assert.True(door.isBroken);
        Assert.False(door.gameObject.activeSelf);
        Assert.Equal(1, ObstacleManager.Instance.GetBrokenObstaclesCount());
        Assert.Equal(new Vector3(1, 0, 1), crew.Body.transform.position);
        // Turned to face the door, and the temporary axe put away again.
        Assert.True(Vector3.Angle(crew.Body.transform.forward, new Vector3(1, 0, -1)) < 2f);
        Assert.Null(crew.Carrier.CurrentCarried);
    }

    [Fact]
    public void SolvedDependencyClearsTheFireItGuards()
    {
        Crew crew = null;
        Dependency valve = null;
        GuiHighlightableObject guarded = null;
        Rigs.Scene(() =>
        {
            MissionHolder();
            crew = Firefighter(new Vector3(0, 0, 0));
            GameObject valveObject = new GameObject("Valve");
            valveObject.transform.position = new Vector3(2, 0, 0);
            valveObject.AddComponent<BoxCollider>();
            valve = valveObject.AddComponent<Dependency>();
            guarded = new GameObject("GasFire").AddComponent<GuiHighlightableObject>();
            guarded.transform.position = new Vector3(20, 0, 0);
        });
        guarded.SetDependencies(new List<Dependency> { valve });
        UnityHost.Run(0.2f);
        Assert.False(guarded.DependenciesCleared());

        crew.Choose<SolveDependency>();
        UnityHost.Run(8f);

        Assert.True(valve.isSolved);
        Assert.True(guarded.DependenciesCleared());
        Assert.False(valve.GetComponent<BoxCollider>().enabled);
    }

    [Fact]
    public void OpenedPowerUpRefillsTheHandExtinguisher()
    {
        Crew crew = null;
        PowerUp crate = null;
        Rigs.Scene(() =>
        {
            MissionHolder();
            UILabel text = new GameObject("PowerUpText").AddComponent<UILabel>();
            new GameObject("PowerUpUi").AddComponent<PowerUpUiHandler>().label = text;
            crew = Firefighter(new Vector3(0, 0, 0));
            GameObject crateObject = new GameObject("PowerUp");
            crateObject.transform.position = new Vector3(2, 0, 0);
            crateObject.AddComponent<BoxCollider>();
            crate = crateObject.AddComponent<PowerUp>();
        });
        crate.powerUp = PowerUp.PowerUps.IncreaseExtinguisher;
        PortableExtinguisher extinguisher = crew.Unit.HandExtinguisher;
        extinguisher.ExtinguishantAmount = 10f;
        UnityHost.Run(0.2f);

        crew.Choose<OpenPowerUp>();
        UnityHost.Run(5f);

        Assert.True(crate.given);
        Assert.Equal(extinguisher.MaxAmountOfExtinguishant, extinguisher.ExtinguishantAmount);
    }

    [Fact]
    public void FirefighterEntersTheFireEngine()
    {
        Crew crew = null;
        FireEngine engine = null;
        UnityHost.Reset();
        LevelStartArguments.Instance.GameMode = MenuRotator.GameMode.Vanilla;
        UnityHost.Build(() =>
        {
            MissionHolder();
            crew = Firefighter(new Vector3(0, 0, 0));
            engine = new FireEngine();
            GameObject truck = new GameObject("FireTruck");
            truck.transform.position = new Vector3(3, 0, 0);
            truck.AddComponent<VehicleObject>();
            GameObject exit = Rigs.Child(truck, "DisembarkArea");
            exit.AddComponent<DisembarkArea>();
            GameObject door = Rigs.Child(truck, "Door");
            door.tag = "FireEngine";
            door.transform.localPosition = Vector3.zero;
            door.AddComponent<BoxCollider>();
        });
        GameObject.Find("FireTruck").GetComponent<VehicleObject>().CurrentUnit = engine;
        UnityHost.Run(0.2f);

        crew.Choose<EnterVehicle>();
        UnityHost.Run(1f);

        Assert.True(engine.IsStaffMemberInVehicle(crew.Unit));
        Assert.True(crew.Unit.IsInVehicle);
    }

    [Fact]
    public void OverheatedFirefighterCollapsesIntoVictimAndLastOneLosesMission()
    {
        StateObjectHolder holder = null;
        Crew crew = null;
        Rigs.Scene(() =>
        {
            holder = MissionHolder();
            crew = Firefighter(new Vector3(0, 0, 0));
        });
        UnityHost.Run(0.2f);

        // A fire next to him heats him past his burn limit.
        crew.Heat.Heat = 2f * IxberioStatics.firefighterBurnLimitStart;
        UnityHost.Run(3f);
        VictimManager victims = holder.GetManager<VictimManager>();

        Assert.True(crew.Unit.isVictim);
        VictimObject victim = crew.Body.GetComponent<VictimObject>();
        Assert.NotNull(victim);
        Assert.True(victim.WasFireFighter);
        Assert.True(crew.Body.GetComponent<StaffAI>() == null);
        Assert.Equal(1, victims.VictimCount);
        Assert.Equal(MissionStatusManager.MissionFailType.FirefightersInjured, MissionStatusManager.Instance.FailType);
    }

    /// <summary>
    /// The mission's state holder, which owns the VictimManager the victims register with.
    /// </summary>
    private static StateObjectHolder MissionHolder()
    {
        Rigs.AudioAndGameManager();

        return new GameObject("MissionState").AddComponent<MobileMissionStateObjectHolder>();
    }

    /// <summary>
    /// A firefighter as the fireman prefab holds him: carrier, animator, AI, action performer and
    /// a movement target that carries his action selector; a heat receiver and his shadow below him.
    /// </summary>
    private static Crew Firefighter(Vector3 position)
    {
        GameObject targetPrefab = Rigs.FiremanTargetPrefab(true);
        GameObject body = Rigs.FiremanBody(position);
        HeatReceiver heat = Rigs.FiremanControls(body, targetPrefab);
        Rigs.Child<Projector>(body, "Shadow");
        return Rigs.Enlist(body, heat);
    }

    /// <summary>
    /// The axe a firefighter takes out for breaking, loaded from Prefabs/Tools/Axe.
    /// </summary>
    private static void AxePrefab()
    {
        GameObject axe = UnityHost.CreatePrefab("Axe");
        axe.AddComponent<AudioSource>().clip = new AudioClip();
        AxeObject axeObject = axe.AddComponent<AxeObject>();
        axeObject.axeAudio = axe.AddComponent<AudioBase>();
        axe.AddComponent<CarryAnimations>().idleAnimation = MissionScene.Clip("swing", 0.5f);
        UnityHost.RegisterResource("Prefabs/Tools/Axe", axe);
    }

    private static RescueArea RescueArea(Vector3 position)
    {
        GameObject area = new GameObject("RescueArea");
        area.transform.position = position;
        area.AddComponent<BoxCollider>();
        return area.AddComponent<RescueArea>();
    }
}
