using System.Linq;
using Assets.Plugins.FingerGestures.Scripts;
using Fragment.RescueMobile;
using Fragment.RescueMobile.AI;
using Fragment.RescueMobile.CarrySystem;
using Fragment.RescueMobile.FireSimulation;
using Fragment.RescueMobile.SelectionSystem;
using Fragment.Mobile.Input;
using Fragment.Utility;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class MovementTests
{
    private Camera _camera;
    private GameObject _unitA;
    private GameObject _unitB;

    /// <summary>
    /// A mission scene as the game holds it: a top-down camera with CameraDragPan, the input
    /// object (tap and drag recognizers with MobileInputController), the mission managers, the
    /// ground, and two firefighters with their touch receivers and movement targets.
    /// </summary>
    private void BuildMission()
    {
        Rigs.Scene(() =>
        {
            _camera = Rigs.TopDownCamera();
            _camera.gameObject.AddComponent<CameraDragPan>();

            var ground = new GameObject("Ground");
            ground.layer = Layer.Ground.ToInt();
            var groundBox = ground.AddComponent<BoxCollider>();
            groundBox.size = new Vector3(200, 1, 200);
            groundBox.center = new Vector3(0, -0.5f, 0);

            var mission = new GameObject("Mission");
            mission.AddComponent<StaffManager>();
            mission.AddComponent<MissionStatusManager>();
            mission.AddComponent<MissionController>();
            mission.AddComponent<MobileMissionStateObjectHolder>();

            var input = new GameObject("Input");
            var controller = input.AddComponent<MobileInputController>();
            controller.tapRecognizer = input.AddComponent<TapRecognizer>();
            controller.dragRecognizer = input.AddComponent<DragRecognizer>();

            var targetPrefab = UnityHost.CreatePrefab("MovementTarget");
            targetPrefab.AddComponent<MovementTarget>();
            targetPrefab.AddComponent<VectorPointsPathDisplay>();

            _unitA = CreateFirefighter("FirefighterA", new Vector3(0, 0, 0), targetPrefab);
            _unitB = CreateFirefighter("FirefighterB", new Vector3(4, 0, 0), targetPrefab);
        });
        new Firefighter().InitView(_unitA);
        new Firefighter().InitView(_unitB);
        MonoSingleton<MissionStatusManager>.Instance.MissionRunning = true;
        UnityHost.Step();
    }

    private static GameObject CreateFirefighter(string name, Vector3 position, GameObject targetPrefab)
    {
        var unit = new GameObject(name);
        unit.layer = Layer.PlayerUnit.ToInt();
        unit.transform.position = position;
        unit.AddComponent<CharacterController>();
        unit.AddComponent<Selectable>();
        unit.AddComponent<StaffObject>();
        var ai = unit.AddComponent<StaffAI>();
        ai.collapseAnimations = new AnimationClip[0];
        unit.AddComponent<Animation>();
        unit.AddComponent<HeatReceiver>();
        unit.AddComponent<AnimatedObjectCarrier>();
        unit.AddComponent<FollowMovementTarget>().targetPrefab = targetPrefab;

        var touch = Rigs.Child(unit, "Touch");
        touch.layer = Layer.TouchReceiver.ToInt();
        touch.transform.localPosition = Vector3.zero;
        touch.AddComponent<SphereCollider>().radius = 1f;
        touch.AddComponent<TouchReceiver>();
        return unit;
    }

    private Vector3 ScreenOf(Vector3 world)
    {
        return _camera.WorldToScreenPoint(world);
    }

    [Fact]
    public void TapSelectsUnitAndSecondTapMovesSelectionOn()
    {
        BuildMission();
        Selectable changedTo = null;
        System.Action<Selectable> onChanged = s => changedTo = s;
        SelectionController.ActiveInstance.SelectionChanged += onChanged;
        try
        {
            Rigs.Tap(ScreenOf(_unitA.transform.position));
            Assert.Same(_unitA.GetComponent<Selectable>(), SelectionController.ActiveInstance.CurrentSelection);
            Assert.Same(_unitA.GetComponent<Selectable>(), changedTo);
            Assert.Same(_unitA.GetComponent<StaffObject>().CurrentUnit, Unit.SelectedUnit);

            Rigs.Tap(ScreenOf(_unitA.transform.position));
            Assert.Same(_unitB.GetComponent<Selectable>(), SelectionController.ActiveInstance.CurrentSelection);
            Assert.Same(_unitB.GetComponent<Selectable>(), changedTo);
            Assert.Same(_unitB.GetComponent<StaffObject>().CurrentUnit, Unit.SelectedUnit);
        }
        finally
        {
            SelectionController.ActiveInstance.SelectionChanged -= onChanged;
        }
    }

    [Fact]
    public void DragFromUnitDrawsPathThatUnitFollowsToItsEnd()
    {
        BuildMission();
        var follower = _unitA.GetComponent<FollowMovementTarget>();
        Vector3 end = new Vector3(-6, 0, 5);

        Rigs.Drag(ScreenOf(_unitA.transform.position), ScreenOf(end));
        Assert.Same(_unitA.GetComponent<Selectable>(), SelectionController.ActiveInstance.CurrentSelection);
        Assert.True(follower.Target.IsActive);
        Assert.True(follower.Target.IsStationary);
        Assert.True(Vector3.Distance(end, follower.Target.Nodes.Last()) < 0.3f);

        UnityHost.Run(5f);
        Assert.True(Vector3.Distance(end, _unitA.transform.position) < 0.3f, "unit at " + _unitA.transform.position);
        Assert.False(follower.Target.IsActive);
        Assert.False(follower.IsMoving);
    }

    [Fact]
    public void DragOffAnyUnitPansTheCamera()
    {
        BuildMission();
        Vector3 cameraBefore = _camera.transform.position;
        Vector3 unitBefore = _unitA.transform.position;

        Rigs.Drag(ScreenOf(new Vector3(-10, 0, -5)), ScreenOf(new Vector3(-4, 0, -5)));
        UnityHost.Run(1f);

        Assert.True(Vector3.Distance(cameraBefore, _camera.transform.position) > 1f, "camera at " + _camera.transform.position);
        Assert.Equal(unitBefore, _unitA.transform.position);
        Assert.False(_unitA.GetComponent<FollowMovementTarget>().Target.IsActive);
    }

    [Fact]
    public void UnitCarryingNozzleStaysWithinHoseLength()
    {
        BuildMission();
        var anchor = new GameObject("Hydrant").transform;
        anchor.position = new Vector3(-2, 0, 0);
        var nozzle = new GameObject("Nozzle").AddComponent<NozzleObject>();
        nozzle.AchorPoint = anchor;
        nozzle.SetRestriction(5f);
        Assert.True(nozzle.PickUp(_unitA.GetComponent<ObjectCarrier>()));

        Rigs.Drag(ScreenOf(_unitA.transform.position), ScreenOf(new Vector3(12, 0, 0)));
        UnityHost.Run(5f);

        float reach = Vector3.Distance(anchor.position, _unitA.transform.position);
        Assert.True(reach <= 5.01f, "unit is " + reach + " from the hydrant");
        Assert.True(reach > 4f, "unit stopped early at " + reach);
    }
}
