/*
 * Each test starts the HouseAndVictim_1 mission through Rigs.PlayMission, and most let the crew
 * out with Rigs.Disembark. Input is then given as the player would: Program.Run commands ("tap",
 * "drag", "wait") in screen pixels, or Rigs helpers that turn world points into screen drags. The
 * asserts then read the result from the selection, the unit's follow component, the truck model,
 * the camera or the pump. The shared "engine" collection keeps xUnit from running these tests in
 * parallel with the other engine tests, since they share static state such as Unit.SelectedUnit.
 */
using System.Linq;
using Fragment;
using Fragment.RescueMobile;
using Fragment.RescueMobile.SelectionSystem;
using UnityEngine;
using Xunit;

/// <summary>
/// Moving units and the view in the mission scene as the player does, with taps and drags: picking
/// a unit, drawing its path, driving the truck, panning the camera, and a hose holding its carrier.
/// </summary>
[Collection("engine")]
public class MovementTests
{
    [Fact]
    public void TapSelectsUnitAndSecondTapMovesSelectionOn()
    {
        Rigs.PlayMission(MissionObjective.Missions.HouseAndVictim_1);
        Firefighter[] crew = Rigs.Disembark();

        Program.Run("tap " + Rigs.OnScreen(crew[0].Position));
        Assert.Same(crew[0], Unit.SelectedUnit);
        // Selection is checked twice: as the static selected unit and as the controller's
        // Selectable. Both must agree.
        Assert.Same(crew[0].RelatedObject.GetComponent<Selectable>(), SelectionController.ActiveInstance.CurrentSelection);

        // Tapped again, the selection moves on to the nearest unit: the truck beside him.
        Program.Run("tap " + Rigs.OnScreen(crew[0].Position));
        GameObject truck = GameObject.FindWithTag("FireEngine");
        Assert.Same(truck.GetComponent<FireEngineObject>().CurrentUnit, Unit.SelectedUnit);
        Assert.Same(truck.GetComponent<Selectable>(), SelectionController.ActiveInstance.CurrentSelection);
    }

    [Fact]
    public void DragFromUnitDrawsPathThatUnitFollowsToItsEnd()
    {
        Rigs.PlayMission(MissionObjective.Missions.HouseAndVictim_1);
        Firefighter[] crew = Rigs.Disembark();
        FollowMovementTarget follower = crew[0].RelatedObject.GetComponent<FollowMovementTarget>();
        Vector3 end = crew[0].Position + new Vector3(-6, 0, 5);

        // No wait follows the drag, so the path must already exist when it ends. Its last node has
        // to lie within 0.3 of the drop point.
        Rigs.DragOver(crew[0].Position, end);
        Assert.Same(crew[0], Unit.SelectedUnit);
        Assert.True(follower.Target.IsActive);
        Assert.True(Vector3.Distance(end, follower.Target.Nodes.Last()) < 0.3f);

        // After five seconds the unit must stand at the end. Both the path's active flag and the
        // follower's moving flag must be cleared.
        Program.Run("wait 5");
        Assert.True(Vector3.Distance(end, crew[0].Position) < 0.3f, "unit at " + crew[0].Position);
        Assert.False(follower.Target.IsActive);
        Assert.False(follower.IsMoving);
    }

    [Fact]
    public void TruckDrivenStoppedAndDrivenAgainObeysEachTime()
    {
        Rigs.PlayMission(MissionObjective.Missions.HouseAndVictim_1);
        GameObject truck = GameObject.FindWithTag("FireEngine");
        FireEngineInfo model = truck.GetComponentInChildren<FireEngineInfo>();
        // The five stops make a rough circuit, each a fresh drag from where the truck last
        // stopped. A truck that ignores a new path after stopping fails at the next stop.
        Vector3[] stops = { new Vector3(10, 0, -6), new Vector3(10, 0, -16), new Vector3(-5, 0, -16), new Vector3(-5, 0, -4), new Vector3(3, 0, -4) };

        foreach (Vector3 stop in stops)
        {
            Rigs.DragOver(truck.transform.position, stop);
            Program.Run("wait 8");

            Assert.True(Vector3.Distance(stop, truck.transform.position) < 0.3f, "truck at " + truck.transform.position + " for " + stop);
            Assert.False(truck.GetComponent<FollowMovementTarget>().IsMoving);
            // Stopped: the lights are off and the body is level again.
            Assert.False(model.emergencyLights.bBlueLights);
            // Precision 1 rounds to one decimal. localEulerAngles.x runs 0 to 360, so even a
            // slight backward tilt reads near 360 and fails.
            Assert.Equal(0f, model.tiltableSection.transform.localEulerAngles.x, 1);
        }
    }

    [Fact]
    public void StartGlidesToTheTruckAndDragsOffUnitsPanTheViewUpToTheMapsEdge()
    {
        Rigs.PlayMission(MissionObjective.Missions.HouseAndVictim_1);
        GameObject truck = GameObject.FindWithTag("FireEngine");
        Camera camera = Camera.main;
        // Only x and z are compared, to one decimal. The camera's height differs, but by now its
        // start glide must have ended over the truck.
        Assert.Equal(truck.transform.position.x, camera.transform.position.x, 1);
        Assert.Equal(truck.transform.position.z, camera.transform.position.z, 1);
        Vector3 truckBefore = truck.transform.position;

        // The drag moves 300 pixels left. The camera must gain more than 5 in x while the truck
        // stays where it was.
        Program.Run("drag 1000 600 700 600");
        Program.Run("wait 1");
        Assert.True(camera.transform.position.x > truckBefore.x + 5f, "camera at " + camera.transform.position);
        Assert.Equal(truckBefore, truck.transform.position);

        // Twelve drags of 1100 pixels each go far past the edge. The clamp, not the drag length,
        // then fixes x at 100.
        for (int i = 0; i < 12; i++)
        {
            Program.Run("drag 1200 600 100 600");
        }
        Program.Run("wait 2");
        // The ground reaches 100 to either side.
        Assert.Equal(100f, camera.transform.position.x, 1);
    }

    [Fact]
    public void UnitCarryingNozzleStaysWithinHoseLength()
    {
        Rigs.PlayMission(MissionObjective.Missions.HouseAndVictim_1);
        GameObject truck = GameObject.FindWithTag("FireEngine");
        PumpObject pump = truck.GetComponentInChildren<PumpObject>();
        Firefighter[] crew = Rigs.Disembark();
        Rigs.Order(crew[0], pump.transform.position + new Vector3(2, 0, 0), 1f, "TakeHose", 3f);

        Rigs.DragOver(crew[0].Position, pump.transform.position + new Vector3(0, 0, -40));
        Program.Run("wait 12");

        // The drop point is 40 from the pump, so the unit must stop short of it. For a hose length
        // of 20, reach must fall above 19 and at most 20.01.
        float reach = Vector3.Distance(pump.transform.position, crew[0].Position);
        Assert.True(reach <= pump.Pump.hoseLenght + 0.01f, "unit is " + reach + " from the pump");
        Assert.True(reach > pump.Pump.hoseLenght - 1f, "unit stopped early at " + reach);
    }
}
