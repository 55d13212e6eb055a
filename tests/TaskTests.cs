/*
 * Seven tests play mission scenes through the commands a player types. All but the helicopter test
 * start with Rigs.PlayMission, which begins a fresh process on new saved data, loads the mission
 * and clicks START. The crew comes from Rigs.Disembark, and Rigs.Order chains a drag, a walk time,
 * an action button and a work time. Each assertion reads the scene objects after game time has
 * run.
 */
using Fragment;
using Fragment.RescueMobile;
using Fragment.RescueMobile.AI;
using Fragment.RescueMobile.CarrySystem;
using Fragment.RescueMobile.FireSimulation;
using Fragment.RescueMobile.Interaction;
using UnityEngine;
using Xunit;

/// <summary>
/// Unit tasks in the mission scene: the player moves a firefighter with a drag and picks an action
/// from the action menu; the action selector finds its targets through its trigger and UnitAI runs
/// the tasks on the frame loop (victims, the axe, the valve, power-ups, the truck, the fire's heat).
/// </summary>
[Collection("engine")]
public class TaskTests
{
    [Fact]
    public void RescueAreaLightsUpWhileTheSelectedUnitCarriesAVictimWhoIsHandedOverThere()
    {
        Rigs.PlayMission(MissionObjective.Missions.HouseAndVictim_1);
        VictimObject victim = Object.FindObjectOfType<VictimObject>();
        RescueArea area = Object.FindObjectOfType<RescueArea>();
        Firefighter[] crew = Rigs.Disembark();
        Assert.False(area.highlightEffect.activeSelf);

        // The drag ends 1.5 units beside the victim, with 5 s to walk there and 3 s to lift. From
        // then on the area's highlight and blue lights stay on while the victim is carried.
        Rigs.Order(crew[1], victim.transform.position + new Vector3(1.5f, 0, 0), 5f, "PickUpVictim", 3f);
        Assert.True(victim.IsCarried);
        Assert.True(area.highlightEffect.activeSelf);
        Assert.True(area.lights.BlueLights[0].activeSelf);

        // Walking next to the rescue area: the hand-over is performed on its own.
        Rigs.DragOver(crew[1].Position, area.transform.position + new Vector3(2.5f, 0, 0));
        Program.Run("wait 8");

        // After the hand-over the victim is stable, the carrier is empty and the area's lights are
        // off again.
        Assert.True(victim.Victim.IsStable);
        Assert.Null(crew[1].RelatedObject.GetComponent<ObjectCarrier>().CurrentCarried);
        Assert.False(area.highlightEffect.activeSelf);
        Assert.False(area.lights.BlueLights[0].activeSelf);
    }

    [Fact]
    public void CarriedVictimIsDroppedOnCommand()
    {
        Rigs.PlayMission(MissionObjective.Missions.HouseAndVictim_1);
        VictimObject victim = Object.FindObjectOfType<VictimObject>();
        Firefighter[] crew = Rigs.Disembark();
        Rigs.Order(crew[1], victim.transform.position + new Vector3(1.5f, 0, 0), 5f, "PickUpVictim", 3f);
        Assert.True(victim.IsCarried);

        // He steps 3 units back along z before dropping, so the check below shows the victim lands
        // where he stands. Precision 0 compares the two z values rounded to whole units.
        Rigs.Order(crew[1], crew[1].Position + new Vector3(0, 0, -3), 3f, "DropVictim", 3f);

        Assert.False(victim.IsCarried);
        Assert.Null(crew[1].RelatedObject.GetComponent<ObjectCarrier>().CurrentCarried);
        Assert.False(crew[1].RelatedObject.GetComponent<ActionPerformer>().IsBusy);
        Assert.False(victim.Victim.IsStable);
        Assert.Equal(crew[1].Position.z, victim.transform.position.z, 0);
    }

    [Fact]
    public void AxeBreaksTheFenceThatBlockedTheWay()
    {
        Rigs.PlayMission(MissionObjective.Missions.HouseAndVictim_1);
        BreakableObject fence = Object.FindObjectOfType<BreakableObject>();
        Firefighter[] crew = Rigs.Disembark();
        // The first drag brings him in front of the fence. The second aims 3 units past it, and
        // his z staying below the fence's shows that the fence blocked him.
        Rigs.DragOver(crew[0].Position, fence.transform.position + new Vector3(0, 0, -3));
        Program.Run("wait 6");

        Rigs.DragOver(crew[0].Position, fence.transform.position + new Vector3(0, 0, 3));
        Program.Run("wait 6");
        Assert.True(crew[0].Position.z < fence.transform.position.z, "walked through the fence to " + crew[0].Position);

        Program.Run("click BreakObstriction");
        Program.Run("wait 10");
        Assert.True(fence.isBroken);
        Assert.False(fence.gameObject.activeSelf);
        Assert.Equal(1, ObstacleManager.Instance.GetBrokenObstaclesCount());
        // The temporary axe is put away again.
        Assert.Null(crew[0].RelatedObject.GetComponent<ObjectCarrier>().CurrentCarried);

        Rigs.DragOver(crew[0].Position, fence.transform.position + new Vector3(0, 0, 3));
        Program.Run("wait 6");
        // Once the fence is broken, the same target is reached within 0.3 units.
        Assert.True(Vector3.Distance(fence.transform.position + new Vector3(0, 0, 3), crew[0].Position) < 0.3f);
    }

    [Fact]
    public void SolvedValveLetsItsFireBePutOut()
    {
        Rigs.PlayMission(MissionObjective.Missions.GasLeak_3);
        Fire fire = Object.FindObjectOfType<Fire>();
        Dependency valve = Object.FindObjectOfType<Dependency>();
        Firefighter[] crew = Rigs.Disembark();
        // Out of the fire's heat, in reach of his extinguisher.
        Rigs.Order(crew[0], fire.transform.position + new Vector3(-4, 0, 0), 5f, "Extinguish", 3f);
        // With the valve unsolved, extinguishing leaves the fire at full health.
        Assert.Equal(100f, fire.Health);

        Rigs.Order(crew[1], valve.transform.position + new Vector3(0, 0, -2), 6f, "SolveDependency", 8f);
        Assert.True(valve.isSolved);
        Assert.True(fire.DependenciesCleared());

        // The second attempt, 1 unit further along z, puts the fire out now that its dependency is
        // cleared.
        Rigs.Order(crew[0], fire.transform.position + new Vector3(-4, 0, -1), 2f, "Extinguish", 8f);
        Assert.False(fire.IsBurning);
    }

    [Fact]
    public void HelicopterFromACratePutsOutTheFireWhereItIsSent()
    {
        Rigs.StartProcess(Rigs.NewPrefsFile());
        Scenes.Register();
        // The mission's return value is discarded. The level at LevelOffset is loaded with the
        // random flag set.
        MissionObjective.GetRandomMission((int)MissionObjective.Regions.Countryside);
        LevelStartArguments.Instance.startLevelAsRandom = true;
        Application.LoadLevel(IxberioStatics.LevelOffset);
        UnityHost.Step();
        Program.Run("click StartMission");
        Program.Run("wait 2");
        PowerUp crate = Object.FindObjectOfType<PowerUp>();
        // The crate's power-up is forced to the helicopter, so the test does not rest on what the
        // random level put in it.
        crate.powerUp = PowerUp.PowerUps.GiveHelicopter;
        Fire fire = Object.FindObjectOfType<Fire>();
        Firefighter[] crew = Rigs.Disembark();
        Rigs.Order(crew[0], crate.transform.position + new Vector3(1.5f, 0, 0), 6f, "OpenPowerUp", 4f);
        Assert.True(crate.given);
        // The object is kept here so that its activeSelf can still be read after the crate is
        // opened.
        GameObject crateObject = crate.gameObject;
        Assert.Contains("label PowerUpText: Fire helicopter ready!", Program.Screen());
        Assert.Contains("sprite CopterButton: powerup_helicopter", Program.Screen());

        // The view is panned beside the fire, the copter called there and its target dragged on.
        Program.Run("drag " + Rigs.OnScreen(fire.transform.position + new Vector3(3, 0, 0)) + " 640 360");
        Program.Run("wait 2");
        Program.Run("click CopterButton");
        GameObject target = GameObject.Find("DestinationSelect(Clone)");
        // The drag starts 1 unit to the right of the target marker's centre and ends on the fire.
        Rigs.DragOver(target.transform.position + new Vector3(1, 0, 0), fire.transform.position);
        Assert.Contains("sprite PowerUpOk", Program.Screen());
        // Confirming hides both the OK button and the copter button; the copter then has 40 s to
        // reach the fire.
        Program.Run("click PowerUpOk");
        Assert.DoesNotContain("sprite PowerUpOk", Program.Screen());
        Assert.DoesNotContain("sprite CopterButton", Program.Screen());
        Program.Run("wait 40");

        Assert.False(fire.IsBurning);
        // The opened crate and the power-up's label are gone.
        Assert.False(crateObject.activeSelf);
        Assert.DoesNotContain("PowerUpText", Program.Screen());
    }

    [Fact]
    public void FirefighterEntersTheFireEngine()
    {
        Rigs.PlayMission(MissionObjective.Missions.HouseAndVictim_1);
        GameObject truck = GameObject.FindWithTag("FireEngine");
        Firefighter[] crew = Rigs.Disembark();
        Rigs.DragOver(crew[1].Position, truck.transform.position + new Vector3(-3, 0, 0));
        Program.Run("wait 3");
        // Arriving beside the truck alone does not seat him; the EnterVehicle button is needed.
        Assert.False(crew[1].IsInVehicle);

        Program.Run("click EnterVehicle");
        Program.Run("wait 2");

        Assert.True(crew[1].IsInVehicle);
        // The truck's current unit also lists him among its staff.
        Assert.True(((Vehicle)truck.GetComponent<FireEngineObject>().CurrentUnit).IsStaffMemberInVehicle(crew[1]));
    }

    [Fact]
    public void FirefightersLeftInAFireCollapseIntoVictimsAndTheLastOneDownLosesTheMission()
    {
        Rigs.PlayMission(MissionObjective.Missions.HouseAndVictim_1);
        Fire fire = Object.FindObjectOfType<Fire>();
        Firefighter[] crew = Rigs.Disembark();
        // Standing 1 unit from the fire for 8 s turns him into a victim and removes his StaffAI.
        // The mission is not failed while one firefighter still stands.
        Rigs.DragOver(crew[0].Position, fire.transform.position + new Vector3(-1, 0, 0));
        Program.Run("wait 8");
        Assert.True(crew[0].isVictim);
        VictimObject victim = crew[0].RelatedObject.GetComponent<VictimObject>();
        Assert.True(victim.WasFireFighter);
        Assert.True(crew[0].RelatedObject.GetComponent<StaffAI>() == null);
        Assert.Equal(MissionStatusManager.MissionFailType.None, MissionStatusManager.Instance.FailType);

        // The second firefighter going down as well fails the mission as FirefightersInjured.
        Rigs.DragOver(crew[1].Position, fire.transform.position + new Vector3(0, 0, -1));
        Program.Run("wait 8");

        Assert.True(crew[1].isVictim);
        Assert.Equal(MissionStatusManager.MissionFailType.FirefightersInjured, MissionStatusManager.Instance.FailType);
    }
}
