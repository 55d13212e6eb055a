// The mission level's vehicles beyond the fire engine's crew: the add-on's support vehicles (ladder,
// ambulance, crane, water carrier) that the HUD's support buttons call to their spawn point, with
// what their jobs act on; the rough ground and the traffic; and the look bought in the menu (the
// trucks' paint, decals and upgrade meshes, the fireman's costume) with the firemen's range circle.
using System.Collections.Generic;
using Fragment;
using Fragment.RescueMobile;
using Fragment.RescueMobile.AI;
using Fragment.RescueMobile.Audio;
using Fragment.RescueMobile.DragPaths;
using Fragment.RescueMobile.FireSimulation;
using Fragment.RescueMobile.GUI;
using Fragment.RescueMobile.Interaction;
using Fragment.RescueMobile.SelectionSystem;
using Fragment.Utility;
using UnityEngine;

public static partial class MissionScene
{
    /// <summary>
    /// Where the called support vehicles come in, and are sent back to.
    /// </summary>
    static readonly Vector3 SupportSpawnPoint = new Vector3(16, 0, -14);

    /// <summary>
    /// The support buttons and the vehicle they call, the rough ground and the traffic. The scenes of
    /// the add-on's region (12 to 14) add the spawn point and what the vehicles' jobs act on: in the
    /// other regions' random missions the balcony's victim would be out of everyone's reach.
    /// </summary>
    static void SupportVehicles(SupportVehicleDialog dialog, LevelRandomizer randomizer)
    {
        dialog.buttons = new[]
        {
            CallButton(dialog, "CallLadder", SupportVehicleDialog.SpecialVehicleType.Ladder),
            CallButton(dialog, "CallAmbulance", SupportVehicleDialog.SpecialVehicleType.Ambulance),
            CallButton(dialog, "CallCrane", SupportVehicleDialog.SpecialVehicleType.Crane),
            CallButton(dialog, "CallWaterCarrier", SupportVehicleDialog.SpecialVehicleType.WaterCarrier)
        };
        dialog.fireTruckBasePrefab = SupportVehiclePrefab();
        RoughGround(new Vector3(0, 0, -20));
        Traffic();

        if (Application.loadedLevel >= IxberioStatics.LevelOffset + 3 * (int)MissionObjective.Regions.StormyCity)
        {
            GameObject spawn = new GameObject("SpecialVehicleSpawnPoint");
            spawn.tag = "SpecialVehicleSpawnPoint";
            spawn.transform.position = SupportSpawnPoint;
            BoxCollider box = spawn.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(4, 2, 6);
            spawn.AddComponent<Rigidbody>().isKinematic = true;
            AddOnMarkers(randomizer);
        }
    }

    /// <summary>
    /// A part of a model at its place below the part that carries it.
    /// </summary>
    static GameObject Part(GameObject parent, string name, Vector3 localPosition)
    {
        GameObject part = Scenes.Child(parent, name);
        part.transform.localPosition = localPosition;
        return part;
    }

    static SupportVehicleButton CallButton(SupportVehicleDialog dialog, string name, SupportVehicleDialog.SpecialVehicleType type)
    {
        GameObject buttonObject = Scenes.Child(dialog.scrollView, name);
        buttonObject.AddComponent<UISprite>().spriteName = name;
        SupportVehicleButton button = buttonObject.AddComponent<SupportVehicleButton>();
        button.vehicleType = type;
        button.button = buttonObject.AddComponent<UIButton>();
        button.button.onClick.Add(new EventDelegate(button, "Click"));
        button.selectedSprite = Scenes.Child(buttonObject, "Selected");
        button.selectedSprite.AddComponent<UISprite>().spriteName = "selected";
        return button;
    }

    /// <summary>
    /// Storm_mission3 and Storm_mission5 have a victim standing up on a balcony, out of reach but for
    /// the ladder (the victim prefab gets the models and clips that standing up plays), and a fallen
    /// load by the road from the spawn point that only the crane lifts.
    /// </summary>
    static void AddOnMarkers(LevelRandomizer randomizer)
    {
        GameObject victim = Scenes.Child(randomizer.victimParent, "BalconyMarker");
        victim.transform.position = SupportSpawnPoint + new Vector3(1.7f, 4.8f, 15.7f);
        MissionObjective objective = victim.AddComponent<MissionObjective>();
        objective.relatedPhase = MissionController.GenericPhases.None;
        objective.relatedDependencies = new List<Dependency>();
        objective.relatedMission.Add(MissionObjective.Missions.Storm_mission3);
        objective.relatedMission.Add(MissionObjective.Missions.Storm_mission5);
        objective.victimStandingUp = true;
        VictimRandomIdleAnimations idles = randomizer.victimPrefab.AddComponent<VictimRandomIdleAnimations>();
        GameObject model = UnityHost.CreatePrefab("VictimModel");
        model.AddComponent<Animation>();
        Scenes.Child(model, "Mesh").AddComponent<SkinnedMeshRenderer>();
        idles.victimModels = new[] { model };
        idles.victimIdleClips = new[] { Clip("lyingIdle", 1f) };
        idles.victimStandingClips = new[] { Clip("waving", 1f) };

        GameObject load = Scenes.Child(randomizer.removableObstaclesParent, "FallenLoad");
        load.tag = "LiftableObject";
        load.transform.position = SupportSpawnPoint + new Vector3(5.46f, 0.5f, 11.15f);
        load.AddComponent<BoxCollider>();
        // The load burns: the crane lifts it only once its fire is out.
        GameObject fire = Object.Instantiate(randomizer.firePrefab);
        fire.transform.position = load.transform.position + new Vector3(2, -0.5f, 0);
        load.AddComponent<RemovebleObstacleFireDependency>().relatedFires = new[] { fire.GetComponent<Fire>() };

        // A hydrant that only the water carrier may draw from, and a pump floating on the flood
        // water: no hose is taken straight from either, a supply hose is.
        GameObject hydrant = new GameObject("TankerHydrant");
        hydrant.transform.position = new Vector3(-12, 0, -14);
        hydrant.AddComponent<SphereCollider>().radius = 0.5f;
        hydrant.AddComponent<HydrantObject>().RequiresWaterTanker = true;
        GameObject floating = Scenes.Child(new GameObject("FloodWater"), "FloatingPump");
        floating.transform.position = new Vector3(6, 0, -12);
        floating.AddComponent<SphereCollider>().radius = 0.5f;
        floating.AddComponent<HydrantObject>();
        PumpObjectSupportVehicle floatingPump = floating.AddComponent<PumpObjectSupportVehicle>();
        floatingPump.IsFloatingPump = true;
        floatingPump.AllowInit = true;
    }

    /// <summary>
    /// The support vehicle: a fire engine with no crew whose model InvokableSupportVehicle picks by
    /// the called type; it goes back when it drives into the spawn point again.
    /// </summary>
    static GameObject SupportVehiclePrefab()
    {
        GameObject target = UnityHost.CreatePrefab("SupportVehicleTarget");
        target.AddComponent<MovementTarget>();
        target.AddComponent<VectorPointsPathDisplay>();
        target.AddComponent<BlockedByObstacles>();
        GameObject selector = Scenes.Child(target, "ActionSelector");
        // On a layer that the ladder's basket lets pass.
        selector.layer = Layer.IgnoreRaycast.ToInt();
        selector.AddComponent<FireEngineActionSelector>().autoUpdateCollider = true;
        selector.AddComponent<Rigidbody>().isKinematic = true;
        selector.AddComponent<VectrosityRangeIndicator>();

        GameObject vehicle = UnityHost.CreatePrefab("SupportVehicle");
        vehicle.layer = Layer.Vehicle.ToInt();
        vehicle.AddComponent<BoxCollider>().size = new Vector3(2, 2, 4);
        vehicle.AddComponent<Selectable>();
        vehicle.AddComponent<RestrictedMovement>();
        vehicle.AddComponent<UnitAI>();
        vehicle.AddComponent<ActionPerformer>();
        FollowMovementTarget follow = vehicle.AddComponent<FollowMovementTarget>();
        follow.targetPrefab = target;
        follow.stopWhenTargetMoving = true;
        Scenes.Child(vehicle, "Shadow").AddComponent<Projector>();
        GameObject touch = Scenes.Child(vehicle, "Touch");
        touch.layer = Layer.TouchReceiver.ToInt();
        touch.AddComponent<SphereCollider>().radius = 2f;
        touch.AddComponent<TouchReceiver>();
        Scenes.Child(vehicle, "DisembarkArea").AddComponent<DisembarkArea>();
        vehicle.AddComponent<ReturnSupportVehicle>();

        InvokableSupportVehicle support = vehicle.AddComponent<InvokableSupportVehicle>();
        support.startingStaff = new Unit.Type[0];
        support.sirens = new[] { Sound<AudioBase>(vehicle, "Siren", 1f) };
        support.truckParent = Scenes.Child(vehicle, "Model");
        support.LadderVehicle = LadderModel();
        support.SupportAmbulance = AmbulanceModel();
        support.CraneVehicle = CraneModel();
        support.WaterCarrier = UnityHost.CreatePrefab("WaterCarrierModel");
        VehicleModelParts(support.WaterCarrier);
        // The water carrier's own pump, for the crew's hoses.
        GameObject pump = Part(support.WaterCarrier, "Pump", new Vector3(0, 0, 2.5f));
        pump.AddComponent<SphereCollider>().radius = 1f;
        pump.AddComponent<PumpObjectSupportVehicle>().AllowInit = true;
        // The water carrier's outlet, a hydrant for the crew's supply hoses once it is deployed.
        support.hydrantObject = Scenes.Child(vehicle, "Hydrant");
        support.hydrantObject.transform.localPosition = new Vector3(0, 0, -2.5f);
        support.hydrantObject.AddComponent<SphereCollider>().radius = 0.5f;
        support.hydrantObject.AddComponent<HydrantObject>();
        return vehicle;
    }

    /// <summary>
    /// The parts every vehicle model has: its lights (with the deployment lights), the body that
    /// tilts, and the collider that hands the movement target on.
    /// </summary>
    static MovementTargetReference VehicleModelParts(GameObject model)
    {
        GameObject lights = Scenes.Child(model, "Lights");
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
        manager.deploymentLights = new[] { Scenes.Child(lights, "Deployment") };
        Scenes.Child(model, "Body");
        GameObject body = Scenes.Child(model, "Collider");
        body.AddComponent<BoxCollider>().size = new Vector3(2, 2, 4);
        MovementTargetReference reference = body.AddComponent<MovementTargetReference>();
        reference.lightManager = manager;
        FireEngineInfo info = model.GetComponent<FireEngineInfo>();
        if (info != null)
        {
            info.emergencyLights = manager;
            info.tiltableSection = model.transform.Find("Body").gameObject;
            info.movTrgRef = reference;
        }
        return reference;
    }

    /// <summary>
    /// A support model's info: the first truck's saved stats (it has none of its own) and the parts.
    /// </summary>
    static FireEngineInfo SupportModel(GameObject model)
    {
        FireEngineInfo info = model.AddComponent<FireEngineInfo>();
        MenuScene.SetTruckStats(info, 0);
        VehicleModelParts(model);
        return info;
    }

    /// <summary>
    /// The ladder: a turntable that swings, a boom that tilts up and, at its end, the basket arm
    /// that lowers the basket to the ground for the crew.
    /// </summary>
    static GameObject LadderModel()
    {
        GameObject model = UnityHost.CreatePrefab("LadderVehicleModel");
        FireEngineInfo info = SupportModel(model);
        GameObject rig = Part(model, "Ladder", new Vector3(0, 0, -3));
        LadderVehicleController ladder = rig.AddComponent<LadderVehicleController>();
        GameObject turntable = Part(rig, "Turntable", new Vector3(0, 2, 3));
        GameObject boom = Part(turntable, "Boom", Vector3.zero);
        GameObject arm = Part(boom, "BasketArm", new Vector3(0, 0, 5));
        GameObject basket = Part(arm, "Basket", Vector3.zero);
        BoxCollider basketShape = basket.AddComponent<BoxCollider>();
        basketShape.isTrigger = true;
        basketShape.size = new Vector3(1.5f, 1.5f, 1.5f);
        GameObject sensor = Part(basket, "GroundSensor", new Vector3(0, -0.5f, 0));
        sensor.layer = Layer.IgnoreRaycast.ToInt();
        SphereCollider sensorShape = sensor.AddComponent<SphereCollider>();
        sensorShape.isTrigger = true;
        sensorShape.radius = 0.3f;
        sensor.AddComponent<Rigidbody>().isKinematic = true;
        BasketHitRecognizer groundHit = sensor.AddComponent<BasketHitRecognizer>();

        BasketCrewRecognizer crew = basket.AddComponent<BasketCrewRecognizer>();
        crew.groundRecognizer = groundHit;
        crew.crewStandPosition = Part(basket, "CrewStand", Vector3.zero).transform;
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
        ladder.lightManager = info.emergencyLights;
        ladder.ladderHighlight = Scenes.Child(rig, "Highlight");
        info.ladderController = ladder;
        return model;
    }

    /// <summary>
    /// The crane: a turntable and boom with the lifter arm, and a hook that the grabble lowers
    /// (the grabble's Z axis points down; its scale lengthens the rope).
    /// </summary>
    static GameObject CraneModel()
    {
        GameObject model = UnityHost.CreatePrefab("CraneVehicleModel");
        FireEngineInfo info = SupportModel(model);
        GameObject rig = Part(model, "Crane", new Vector3(0, 0, -2));
        CraneLiftController crane = rig.AddComponent<CraneLiftController>();
        GameObject turntable = Part(rig, "Turntable", new Vector3(0, 1, 2));
        GameObject boom = Part(turntable, "Boom", Vector3.zero);
        GameObject grabble = Part(boom, "Grabble", new Vector3(0, 7, 6));
        grabble.transform.localRotation = Quaternion.Euler(90, 0, 0);
        grabble.transform.localScale = new Vector3(1, 1, 0.1f);
        ExtendableLadder rope = grabble.AddComponent<ExtendableLadder>();
        rope.MaxReach = 1f;
        GameObject hook = Part(grabble, "Hook", new Vector3(0, 0, 10));
        SphereCollider hookShape = hook.AddComponent<SphereCollider>();
        hookShape.isTrigger = true;
        hookShape.radius = 0.3f;
        hook.AddComponent<Rigidbody>().isKinematic = true;
        MonitorWhenTargetReached monitor = hook.AddComponent<MonitorWhenTargetReached>();
        // The lifter arm rests tilted up; deploying swings it down past level.
        GameObject lifter = Part(rig, "Lifter", Vector3.zero);
        lifter.transform.localRotation = Quaternion.Euler(31, 0, 0);

        crane.ladderComponents = new LadderMotorBase[] { turntable.AddComponent<LadderBaseRotator>() };
        crane.baseBoom = boom;
        crane.grabble = rope;
        crane.targetMonitor = monitor;
        crane.grabbleMonitor = monitor;
        crane.grabbleBase = lifter.AddComponent<CraneLifterController>();
        crane.carcoStrap = UnityHost.CreatePrefab("Strap");
        crane.lightManager = info.emergencyLights;
        info.craneController = crane;
        return model;
    }

    /// <summary>
    /// The ambulance opens its back (a deploy clip) and its rescue area then takes victims.
    /// </summary>
    static GameObject AmbulanceModel()
    {
        GameObject model = UnityHost.CreatePrefab("SupportAmbulanceModel");
        MovementTargetReference reference = VehicleModelParts(model);
        // Rough ground doesn't slow the ambulance.
        reference.gameObject.tag = "SupportAmbulance";
        SupportAmbulanceDeployer deployer = model.AddComponent<SupportAmbulanceDeployer>();
        deployer.targetAnimation = model.AddComponent<Animation>();
        deployer.deployAnimation = Clip("openDoors", 1f);
        deployer.undeployAnimation = Clip("closeDoors", 1f);
        GameObject area = Part(model, "RescueArea", new Vector3(0, 0, -4));
        area.AddComponent<BoxCollider>().size = new Vector3(1, 20, 1);
        RescueArea rescue = area.AddComponent<RescueArea>();
        rescue.highlightEffect = Scenes.Child(area, "Highlight");
        rescue.deployer = deployer;
        return model;
    }

    /// <summary>
    /// Ground that slows what drives over it (the "RoughTerrainModifier" trigger).
    /// </summary>
    static void RoughGround(Vector3 position)
    {
        GameObject rough = new GameObject("RoughGround");
        rough.transform.position = position;
        BoxCollider box = rough.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(8, 2, 4);
        rough.AddComponent<RoughTerrainModifier>();
    }

    /// <summary>
    /// Cars that drive along the road at the map's west edge, now and then, with their wheels
    /// turning.
    /// </summary>
    static void Traffic()
    {
        TrafficRandomizer traffic = new GameObject("Traffic").AddComponent<TrafficRandomizer>();
        GameObject road = Scenes.Child(traffic.gameObject, "Road");
        for (int i = 0; i < 3; i++)
        {
            Scenes.Child(road, "Waypoint").transform.position = new Vector3(-40, 0, -60 + 60 * i);
        }
        traffic.paths = new[] { road };
        GameObject car = UnityHost.CreatePrefab("Car");
        Scenes.Child(car, "WheelFront");
        Scenes.Child(car, "WheelBack");
        traffic.vehicles = new[] { car };
        traffic.vehicleParent = UnityHost.CreatePrefab("TrafficCar");
        traffic.vehicleParent.AddComponent<DeleteAfterTween>();
    }

    /// <summary>
    /// A truck model's meshes for the five levels of one upgrade, one shown as bought.
    /// </summary>
    static GameObject[] UpgradeMeshes(GameObject model, string upgrade)
    {
        GameObject[] meshes = new GameObject[5];
        for (int i = 0; i < meshes.Length; i++)
        {
            meshes[i] = Scenes.Child(model, upgrade + (i + 1));
        }
        return meshes;
    }

    /// <summary>
    /// The fireman's costume, as bought in the menu, his turn towards where he walks (which the
    /// ladder's basket stops while he rides it) and the range circle of his action.
    /// </summary>
    static void FiremanLook(GameObject body, GameObject selector)
    {
        FiremanCostumes(body);
        body.AddComponent<ManualVelocitySource>();
        body.AddComponent<RotateTowardsVelocity>();
        selector.AddComponent<VectrosityRangeIndicator>();
    }

    /// <summary>
    /// The fireman's mesh and one material for each costume; the US costume has a mesh of its own.
    /// </summary>
    public static FiremanMaterialChanger FiremanCostumes(GameObject fireman)
    {
        FiremanMaterialChanger changer = fireman.AddComponent<FiremanMaterialChanger>();
        changer.meshRenderer = Scenes.Child(fireman, "FiremanMesh").AddComponent<SkinnedMeshRenderer>();
        changer.normalMesh = new Mesh();
        changer.usMesh = new Mesh();
        List<FiremanCustomMaterial> materials = new List<FiremanCustomMaterial>();
        foreach (CustomizingMenu.UnitCustomizations costume in System.Enum.GetValues(typeof(CustomizingMenu.UnitCustomizations)))
        {
            Material material = new Material(Shader.Find("Diffuse"));
            material.name = costume.ToString();
            materials.Add(new FiremanCustomMaterial { customMaterial = material, customizationId = costume });
        }
        changer.materials = materials.ToArray();
        return changer;
    }
}
