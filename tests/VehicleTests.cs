using Fragment;
using Fragment.RescueMobile;
using Fragment.RescueMobile.AI;
using Fragment.RescueMobile.DragPaths;
using Fragment.RescueMobile.FireSimulation;
using Fragment.RescueMobile.Interaction;
using Fragment.Utility;
using UnityEngine;
using Xunit;

/// <summary>
/// The special vehicles' jobs as a mission runs them: a pre-placed fire engine carries a ladder or
/// a crane rig (its inspector field hands the controller on), the player picks the truck's action
/// as the action menu does, and the rig's controller runs its states on the frame loop.
/// </summary>
[Collection("engine")]
public class VehicleTests
{
    [Fact]
    public void LadderTruckRescuesVictimFromHeight()
    {
        LadderVehicleController ladder = null;
        Rigs.Crew crew = null;
        Rigs.Crew bystander = null;
        VictimObject victim = null;
        Rigs.Scene(() =>
        {
            Mission();
            ladder = LadderTruck();
            crew = Firefighter(new Vector3(1.5f, 0, 3.5f));
            bystander = Firefighter(new Vector3(-4, 0, -4));
            // Standing on a balcony, up and to the right of the truck's front.
            victim = Victim(new Vector3(1.7f, 4.8f, 4.7f));
        });
        UnityHost.Run(0.2f);
        FireEngineObject truck = GameObject.Find("LadderTruck").GetComponent<FireEngineObject>();
        RestrictedMovement truckMover = truck.GetComponent<RestrictedMovement>();
        truck.GetComponent<ActionPerformer>().ForceCheckTargets();
        Assert.True(truck.RescueVictimAboveAction.CanBePerformed);

        // The truck's action, picked from its action menu, lowers the basket for the crew.
        truck.GetComponent<ActionPerformer>().ActionSelector.SelectedAction = truck.RescueVictimAboveAction;
        UnityHost.Run(3f);
        Assert.Equal(LadderVehicleController.State.WaitForFireman, ladder.CurrentState);
        Assert.True(truckMover.BlockAllMovement);

        // The firefighter walks onto the basket; it rises and swings up to the victim.
        crew.Unit.Position = new Vector3(0, 0, 5);
        UnityHost.Run(8f);
        Assert.Equal(LadderVehicleController.State.WaitToPickupVictim, ladder.CurrentState);
        Assert.True(crew.Body.transform.position.y > 2f);

        // Up there he picks the victim up from his action menu; the ladder brings them down.
        crew.Choose<PickUpVictim>();
        UnityHost.Run(1f);
        Assert.Same(victim, crew.Carrier.CurrentCarried);

        // Someone stands on the landing spot: the basket stops above him with the error state on
        // until he steps away.
        bystander.Unit.Position = new Vector3(0, 0, 5);
        UnityHost.Run(8f);
        Assert.Equal(LadderVehicleController.State.LowerBasketToGround, ladder.CurrentState);
        Assert.True(ladder.CheckErrorStatus());
        Assert.True(crew.Body.transform.position.y > 1.5f);
        bystander.Unit.Position = new Vector3(-4, 0, -4);
        UnityHost.Run(4f);
        Assert.Equal(LadderVehicleController.State.WaitForFiremanExit, ladder.CurrentState);
        Assert.False(ladder.CheckErrorStatus());

        // He carries the victim off the basket and the truck packs up.
        crew.Unit.Position = new Vector3(3, 0, 2);
        UnityHost.Run(4f);

        Assert.Equal(LadderVehicleController.State.Idle, ladder.CurrentState);
        Assert.False(truckMover.BlockAllMovement);
        Assert.False(crew.Body.GetComponent<FollowMovementTarget>().GetBasketStatus());
        Assert.Null(crew.Body.transform.parent);
        Assert.Same(victim, crew.Carrier.CurrentCarried);
    }

    [Fact]
    public void CraneLiftsObstacleAwayOnceItsFireIsOut()
    {
        CraneLiftController crane = null;
        GameObject obstacle = null;
        Fire fire = null;
        Vector3 blocking = new Vector3(5.46f, 0.5f, 3.15f);
        Rigs.Scene(() =>
        {
            Mission();
            crane = CraneTruck();
            obstacle = new GameObject("FallenTree");
            obstacle.tag = "LiftableObject";
            obstacle.transform.position = blocking;
            obstacle.AddComponent<BoxCollider>();
            fire = Fire(new Vector3(20, 0, 20));
            obstacle.AddComponent<RemovebleObstacleFireDependency>().relatedFires = new[] { fire };
        });
        UnityHost.Run(0.2f);
        FireEngineObject truck = GameObject.Find("CraneTruck").GetComponent<FireEngineObject>();
        RestrictedMovement truckMover = truck.GetComponent<RestrictedMovement>();
        ActionPerformer truckPerformer = truck.GetComponent<ActionPerformer>();
        truckPerformer.ForceCheckTargets();
        Assert.False(truck.MoveObstacleAction.CanBePerformed);

        fire.Health = 0f;
        truckPerformer.ForceCheckTargets();
        Assert.True(truck.MoveObstacleAction.CanBePerformed);

        truckPerformer.ActionSelector.SelectedAction = truck.MoveObstacleAction;
        UnityHost.Run(0.5f);
        GameObject deploymentLight = crane.lightManager.deploymentLights[0];
        Assert.True(deploymentLight.activeSelf);
        Assert.True(truckMover.BlockAllMovement);

        UnityHost.Run(30f);

        Assert.False(deploymentLight.activeSelf);
        Assert.False(truckMover.BlockAllMovement);
        Assert.Equal("Untagged", obstacle.tag);
        Assert.Null(obstacle.transform.parent);
        // Set down on the ground where the hook rests, off the spot it blocked.
        Assert.True(Vector3.Distance(obstacle.transform.position, blocking) > 4f);
        Assert.Equal(0.5f, obstacle.transform.position.y, 1);
        truckPerformer.ForceCheckTargets();
        Assert.False(truck.MoveObstacleAction.CanBePerformed);
    }

    // ---- Scene parts, as the mission scene and the vehicle prefabs hold them ----

    private static void Mission()
    {
        Rigs.AudioAndGameManager();
        GameObject mission = new GameObject("Mission");
        mission.AddComponent<MissionStatusManager>();
        mission.AddComponent<MissionController>();
        mission.AddComponent<FireManager>();
        mission.AddComponent<IgnitableManager>();
        mission.AddComponent<MobileMissionStateObjectHolder>();

        GameObject ground = new GameObject("Ground");
        ground.layer = Layer.Ground.ToInt();
        BoxCollider floor = ground.AddComponent<BoxCollider>();
        floor.center = new Vector3(0, -0.5f, 0);
        floor.size = new Vector3(100, 1, 100);
    }

    /// <summary>
    /// A pre-placed fire engine with no crew of its own; the special rig goes below it and its
    /// controller into the inspector field that PrePlacedVehicle hands on.
    /// </summary>
    private static PrePlacedFireEngine Truck(string name)
    {
        GameObject target = UnityHost.CreatePrefab(name + "Target");
        target.AddComponent<MovementTarget>();
        target.AddComponent<VectorPointsPathDisplay>();
        GameObject selector = Child(target, "ActionSelector", Vector3.zero);
        selector.layer = Layer.IgnoreRaycast.ToInt();
        selector.AddComponent<FireEngineActionSelector>().autoUpdateCollider = true;
        selector.AddComponent<Rigidbody>().isKinematic = true;

        GameObject truck = new GameObject(name);
        truck.AddComponent<RestrictedMovement>();
        truck.AddComponent<ActionPerformer>();
        truck.AddComponent<FollowMovementTarget>().targetPrefab = target;
        Child(truck, "DisembarkArea", Vector3.zero).AddComponent<DisembarkArea>();
        Child(truck, "Shadow", Vector3.zero).AddComponent<Projector>();
        PrePlacedFireEngine placed = truck.AddComponent<PrePlacedFireEngine>();
        placed.startingStaff = new Unit.Type[0];
        placed.truckParent = Child(truck, "Model", Vector3.zero);
        placed.fireTruck1 = UnityHost.CreatePrefab(name + "Model");
        return placed;
    }

    /// <summary>
    /// The ladder: a turntable that swings, a boom that tilts up and, at its end, the basket arm
    /// that lowers the basket to the ground for the crew.
    /// </summary>
    private static LadderVehicleController LadderTruck()
    {
        PrePlacedFireEngine placed = Truck("LadderTruck");
        GameObject rig = Child(placed.gameObject, "Ladder", new Vector3(0, 0, -3));
        LadderVehicleController ladder = rig.AddComponent<LadderVehicleController>();
        GameObject turntable = Child(rig, "Turntable", new Vector3(0, 2, 3));
        GameObject boom = Child(turntable, "Boom", Vector3.zero);
        GameObject arm = Child(boom, "BasketArm", new Vector3(0, 0, 5));
        GameObject basket = Child(arm, "Basket", Vector3.zero);
        BoxCollider basketShape = basket.AddComponent<BoxCollider>();
        basketShape.isTrigger = true;
        basketShape.size = new Vector3(1.5f, 1.5f, 1.5f);
        GameObject sensor = Child(basket, "GroundSensor", new Vector3(0, -0.5f, 0));
        sensor.layer = Layer.IgnoreRaycast.ToInt();
        SphereCollider sensorShape = sensor.AddComponent<SphereCollider>();
        sensorShape.isTrigger = true;
        sensorShape.radius = 0.3f;
        sensor.AddComponent<Rigidbody>().isKinematic = true;
        BasketHitRecognizer groundHit = sensor.AddComponent<BasketHitRecognizer>();

        BasketCrewRecognizer crew = basket.AddComponent<BasketCrewRecognizer>();
        crew.groundRecognizer = groundHit;
        crew.crewStandPosition = Child(basket, "CrewStand", Vector3.zero).transform;
        BasketLadder basketArm = arm.AddComponent<BasketLadder>();
        basketArm.MaxReach = 2f;
        basketArm.basketGroundHit = groundHit;
        basketArm.basketObj = basket;
        LadderTiltBoomUp tilt = boom.AddComponent<LadderTiltBoomUp>();
        tilt.basket = basket.transform;

        ladder.ladderComponents = new LadderMotorBase[] { turntable.AddComponent<LadderBaseRotator>(), tilt };
        ladder.basketPickupPoint = basket.transform;
        ladder.basketController = basketArm;
        ladder.crewInBasket = crew;
        ladder.lightManager = Lights(rig);
        ladder.ladderHighlight = Child(rig, "Highlight", Vector3.zero);
        ladder.vehicleMover = placed.GetComponent<RestrictedMovement>();
        placed.ladderController = ladder;
        return ladder;
    }

    /// <summary>
    /// The crane: a turntable and boom with the lifter arm, and a hook that the grabble lowers
    /// (the grabble's Z axis points down; its scale lengthens the rope).
    /// </summary>
    private static CraneLiftController CraneTruck()
    {
        PrePlacedFireEngine placed = Truck("CraneTruck");
        GameObject rig = Child(placed.gameObject, "Crane", new Vector3(0, 0, -2));
        CraneLiftController crane = rig.AddComponent<CraneLiftController>();
        GameObject turntable = Child(rig, "Turntable", new Vector3(0, 1, 2));
        GameObject boom = Child(turntable, "Boom", Vector3.zero);
        GameObject grabble = Child(boom, "Grabble", new Vector3(0, 7, 6));
        grabble.transform.localRotation = Quaternion.Euler(90, 0, 0);
        grabble.transform.localScale = new Vector3(1, 1, 0.1f);
        ExtendableLadder rope = grabble.AddComponent<ExtendableLadder>();
        rope.MaxReach = 1f;
        GameObject hook = Child(grabble, "Hook", new Vector3(0, 0, 10));
        SphereCollider hookShape = hook.AddComponent<SphereCollider>();
        hookShape.isTrigger = true;
        hookShape.radius = 0.3f;
        hook.AddComponent<Rigidbody>().isKinematic = true;
        MonitorWhenTargetReached monitor = hook.AddComponent<MonitorWhenTargetReached>();
        // The lifter arm rests tilted up; deploying swings it down past level.
        GameObject lifter = Child(rig, "Lifter", Vector3.zero);
        lifter.transform.localRotation = Quaternion.Euler(31, 0, 0);

        crane.ladderComponents = new LadderMotorBase[] { turntable.AddComponent<LadderBaseRotator>() };
        crane.baseBoom = boom;
        crane.grabble = rope;
        crane.targetMonitor = monitor;
        crane.grabbleMonitor = monitor;
        crane.grabbleBase = lifter.AddComponent<CraneLifterController>();
        crane.carcoStrap = UnityHost.CreatePrefab("Strap");
        crane.lightManager = Lights(rig);
        crane.vehicleMover = placed.GetComponent<RestrictedMovement>();
        placed.craneController = crane;
        return crane;
    }

    private static LightManager Lights(GameObject rig)
    {
        GameObject lights = Child(rig, "Lights", Vector3.zero);
        lights.AddComponent<Animation>();
        LightManager manager = lights.AddComponent<LightManager>();
        GameObject[] none = new GameObject[0];
        manager.WhiteFront = none;
        manager.WhiteSide = none;
        manager.WhiteBack = none;
        manager.BlueLights = none;
        manager.OrangeL = none;
        manager.OrangeR = none;
        manager.RedBack = none;
        manager.Bonus = none;
        manager.deploymentLights = new[] { Child(lights, "Deployment", Vector3.zero) };
        return manager;
    }

    /// <summary>
    /// The fireman as the shared rig builds him, with what the basket reads: his body collider
    /// on the player-unit layer, the path display and turning that it switches off, and a
    /// selector on a layer the basket ignores.
    /// </summary>
    private static Rigs.Crew Firefighter(Vector3 position)
    {
        GameObject target = Rigs.FiremanTargetPrefab(true);
        target.AddComponent<VectorPointsPathDisplay>();
        target.transform.GetChild(0).gameObject.layer = Layer.IgnoreRaycast.ToInt();
        GameObject body = Rigs.FiremanBody(position);
        body.layer = Layer.PlayerUnit.ToInt();
        body.AddComponent<CharacterController>();
        body.AddComponent<ManualVelocitySource>();
        body.AddComponent<RotateTowardsVelocity>();
        return Rigs.Enlist(body, Rigs.FiremanControls(body, target));
    }

    private static Fire Fire(Vector3 position)
    {
        GameObject fireObject = new GameObject("Fire");
        fireObject.transform.position = position;
        fireObject.AddComponent<SphereCollider>().radius = 1f;
        Fire fire = fireObject.AddComponent<Fire>();
        fireObject.AddComponent<FlammableObject>();
        fire.Health = 100f;
        return fire;
    }

    private static VictimObject Victim(Vector3 position)
    {
        GameObject victimObject = new GameObject("Victim");
        victimObject.transform.position = position;
        victimObject.AddComponent<SphereCollider>().radius = 0.5f;
        victimObject.AddComponent<Animation>();
        VictimObject victim = victimObject.AddComponent<VictimObject>();
        victim.notCarriedAnimation = MissionScene.Clip("standing", 1f);
        victim.carriedAnimation = MissionScene.Clip("carried", 1f);
        victim.isStanding = true;
        return victim;
    }

    private static GameObject Child(GameObject parent, string name, Vector3 localPosition)
    {
        GameObject child = Rigs.Child(parent, name);
        child.transform.localPosition = localPosition;
        return child;
    }
}
