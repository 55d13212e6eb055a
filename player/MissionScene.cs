// The mission level that every mission scene shares: the mission's root and managers, the level
// markers with the prefabs they spawn, the pre-placed fire engine with its crew, the camera, the
// input object and the HUD (start button, pause menu, mission log, power-ups, end screen).
using System.Collections.Generic;
using Assets.Plugins.FingerGestures.Scripts;
using Fragment;
using Fragment.Mobile.Input;
using Fragment.RescueMobile;
using Fragment.RescueMobile.AI;
using Fragment.RescueMobile.Audio;
using Fragment.RescueMobile.CarrySystem;
using Fragment.RescueMobile.DragPaths;
using Fragment.RescueMobile.FireSimulation;
using Fragment.RescueMobile.GUI;
using Fragment.RescueMobile.IAP;
using Fragment.RescueMobile.Interaction;
using Fragment.RescueMobile.SelectionSystem;
using Fragment.Utility;
using UnityEngine;

public static partial class MissionScene
{
    public static void Build()
    {
        new GameObject("GameManager").AddComponent<GameManager>();
        Audio();

        BoxCollider ground = Ground();
        Camera(ground);
        Input();
        RegisterFireman();

        GameObject hud = new GameObject("HUD");
        hud.tag = "MainUIRoot";
        hud.AddComponent<UIRoot>();
        hud.AddComponent<UIPanel>();
        MissionBackLog log = MissionLog(hud);

        GameObject mission = new GameObject("Mission");
        mission.AddComponent<MobileMissionStateObjectHolder>();
        mission.AddComponent<MissionStatusManager>();
        MissionController controller = mission.AddComponent<MissionController>();
        mission.AddComponent<FireManager>();
        mission.AddComponent<IgnitableManager>();
        mission.AddComponent<StaffManager>();
        mission.AddComponent<ObstacleManager>();
        LevelRandomizer randomizer = Markers(mission);
        controller.phaseTriggerParent = PhaseTriggers(mission);

        FireEngine(new Vector3(0, 0, -6));
        RescueArea(new Vector3(-8, 0, -6));

        Hud(hud, randomizer, log);
        LoadingScreenFade();
        MissionHud(hud, randomizer);
        MissionAmbient();
    }

    /// <summary>
    /// The level's markers under the randomizer, each with the prefab it spawns and the missions
    /// it serves (None: every mission). GasLeak_3 adds a valve that the fire depends on and a crate
    /// of flammables beside the fire; the power-up is left to random levels.
    /// </summary>
    static LevelRandomizer Markers(GameObject mission)
    {
        mission.tag = "LevelRandomizer";
        LevelRandomizer randomizer = mission.AddComponent<LevelRandomizer>();
        randomizer.firePrefab = FirePrefab("Fire");
        randomizer.victimPrefab = VictimPrefab();
        randomizer.hydrantPrefab = HydrantPrefab();
        randomizer.flammablesPrefab = FlammablePrefab();
        randomizer.powerUpPrefab = PowerUpPrefab();
        MissionObjective.Missions every = MissionObjective.Missions.None;
        MissionObjective.Missions gasLeak = MissionObjective.Missions.GasLeak_3;

        randomizer.dependencyParent = Scenes.Child(mission, "Dependencies");
        GameObject valve = Marker(randomizer.dependencyParent, new Vector3(12, 0, 6), gasLeak);
        valve.AddComponent<BoxCollider>();
        Dependency dependency = valve.AddComponent<Dependency>();
        randomizer.fireParent = Scenes.Child(mission, "Fires");
        Marker(randomizer.fireParent, new Vector3(6, 0, 4), every, gasLeak).GetComponent<MissionObjective>().relatedDependencies.Add(dependency);
        // Tutorial1's second fire, shown (and looked at) in phase 6: bigger than a full tank, which
        // the hose empties.
        MissionObjective bigFire = Marker(randomizer.fireParent, new Vector3(4, 0, 12), MissionObjective.Missions.Tutorial1).GetComponent<MissionObjective>();
        bigFire.relatedPhase = MissionController.GenericPhases.Phase6;
        bigFire.showAlways = false;
        bigFire.zoomWhenInCorrectPhase = true;
        bigFire.fireHealth = 2500f;
        randomizer.victimParent = Scenes.Child(mission, "Victims");
        Marker(randomizer.victimParent, new Vector3(-5, 0, 4), every);
        randomizer.hydrantParent = Scenes.Child(mission, "Hydrants");
        Marker(randomizer.hydrantParent, new Vector3(-3, 0, -10), every);
        randomizer.flammablesParent = Scenes.Child(mission, "Flammables");
        Marker(randomizer.flammablesParent, new Vector3(9, 0, 8), gasLeak);
        // Challenge_Plane_Crash's crate beside the fire: its ignition explodes it and fails the mission.
        MissionObjective critical = Marker(randomizer.flammablesParent, new Vector3(9, 0, 5), MissionObjective.Missions.Challenge_Plane_Crash).GetComponent<MissionObjective>();
        critical.failIfIgnited = true;
        critical.flammableStyle = MissionObjective.FlammableType.ExplosiveCrate;
        randomizer.powerUpParent = Scenes.Child(mission, "PowerUps");
        Marker(randomizer.powerUpParent, new Vector3(-10, 0, 8));

        randomizer.obstrictionParent = Scenes.Child(mission, "Obstructions");
        GameObject fence = Marker(randomizer.obstrictionParent, new Vector3(10, 0, -2), every);
        fence.layer = Layer.Obstacle.ToInt();
        fence.AddComponent<BoxCollider>().size = new Vector3(2, 1, 0.5f);
        fence.AddComponent<BreakableObject>();
        randomizer.removableObstaclesParent = Scenes.Child(mission, "RemovableObstacles");
        return randomizer;
    }

    static GameObject Marker(GameObject parent, Vector3 position, params MissionObjective.Missions[] missions)
    {
        GameObject marker = Scenes.Child(parent, parent.name + "Marker");
        marker.transform.position = position;
        MissionObjective objective = marker.AddComponent<MissionObjective>();
        objective.relatedPhase = MissionController.GenericPhases.None;
        objective.relatedDependencies = new List<Dependency>();
        objective.relatedMission.AddRange(missions);
        return marker;
    }

    /// <summary>
    /// Tutorial1's drives: the fire engine entering the first area ends phase 1; with its tank
    /// emptied, entering the area by the hydrant ends phase 8.
    /// </summary>
    static GameObject PhaseTriggers(GameObject mission)
    {
        GameObject parent = Scenes.Child(mission, "PhaseTriggers");
        PhaseTrigger(parent, "Tutorial1Trigger1", new Vector3(0, 0, 4), MissionController.GenericPhases.Phase1);
        PhaseTrigger(parent, "Tutorial1Trigger2", new Vector3(0, 0, -9), MissionController.GenericPhases.Phase8);
        return parent;
    }

    static void PhaseTrigger(GameObject parent, string name, Vector3 position, MissionController.GenericPhases tutorialPhase)
    {
        GameObject trigger = Scenes.Child(parent, name);
        trigger.transform.position = position;
        trigger.AddComponent<BoxCollider>().size = new Vector3(4, 2, 4);
        trigger.collider.isTrigger = true;
        PhaseTrigger phase = trigger.AddComponent<PhaseTrigger>();
        phase.mission = MissionObjective.Missions.Tutorial1;
        phase.tutorialPhase = tutorialPhase;
    }

    static GameObject FirePrefab(string name)
    {
        GameObject fire = UnityHost.CreatePrefab(name);
        fire.AddComponent<SphereCollider>().radius = 1f;
        fire.AddComponent<Fire>();
        fire.AddComponent<FlammableObject>();
        return fire;
    }

    static GameObject VictimPrefab()
    {
        GameObject victim = UnityHost.CreatePrefab("Victim");
        victim.AddComponent<SphereCollider>().radius = 0.5f;
        victim.AddComponent<Animation>();
        VictimObject victimObject = victim.AddComponent<VictimObject>();
        victimObject.notCarriedAnimation = Clip("lying", 1f);
        victimObject.carriedAnimation = Clip("carried", 1f);
        return victim;
    }

    static GameObject HydrantPrefab()
    {
        GameObject hydrant = UnityHost.CreatePrefab("Hydrant");
        hydrant.AddComponent<SphereCollider>().radius = 0.5f;
        hydrant.AddComponent<HydrantObject>();
        return hydrant;
    }

    static GameObject FlammablePrefab()
    {
        GameObject glow = UnityHost.CreatePrefab("IgnitionGlow");
        IgnitionEffect effect = glow.AddComponent<IgnitionEffect>();
        effect.glow = Scenes.Child(glow, "Glow").AddComponent<ParticleSystem>();
        effect.smoke = Scenes.Child(glow, "Smoke").AddComponent<ParticleSystem>();

        GameObject crate = UnityHost.CreatePrefab("Crate");
        crate.AddComponent<SphereCollider>();
        Flammable flammable = crate.AddComponent<Flammable>();
        flammable.firePrefab = FirePrefab("CrateFire");
        flammable.glowPrefab = glow;
        flammable.explosionSound = Sound<AudioBase>(crate, "Explosion", 1f);
        GameObject explosive = UnityHost.CreatePrefab("ExplosiveCrate");
        ExplosiveObject states = explosive.AddComponent<ExplosiveObject>();
        states.unexplodedState = Scenes.Child(explosive, "Intact");
        states.explodedState = Scenes.Child(explosive, "Exploded");
        flammable.explosiveCratePrefab = explosive;
        return crate;
    }

    static GameObject PowerUpPrefab()
    {
        GameObject powerUp = UnityHost.CreatePrefab("PowerUp");
        powerUp.AddComponent<SphereCollider>().radius = 0.5f;
        powerUp.AddComponent<PowerUp>();
        return powerUp;
    }

    /// <summary>
    /// The crew member's prefab, loaded by Firefighter.InitViews: carrier, animator, AI, action
    /// performer, touch receiver and a movement target that carries his action selector.
    /// </summary>
    static void RegisterFireman()
    {
        GameObject target = UnityHost.CreatePrefab("FiremanTarget");
        target.AddComponent<MovementTarget>();
        target.AddComponent<VectorPointsPathDisplay>();
        target.AddComponent<BlockedByObstacles>().obstacleLayers = LayerTools.CreateMask(Layer.Obstacle);
        GameObject selector = Scenes.Child(target, "ActionSelector");
        selector.AddComponent<FiremanActionSelector>().autoUpdateCollider = true;
        selector.AddComponent<Rigidbody>().isKinematic = true;

        GameObject body = UnityHost.CreatePrefab("fireman");
        body.layer = Layer.PlayerUnit.ToInt();
        body.AddComponent<CharacterController>();
        body.AddComponent<Selectable>();
        FiremanAnimations(body);
        FiremanLook(body, selector);
        body.AddComponent<ActionPerformer>();
        body.AddComponent<FollowMovementTarget>().targetPrefab = target;
        body.GetComponent<StaffAI>().hoseAudio = Sound<Nozzle_audio>(body, "HoseAudio", 1f);
        // The heat receiver's trigger reaches fires within 3 units, as far as a fire's heat is felt.
        GameObject heat = Scenes.Child(body, "HeatReceiver");
        heat.AddComponent<SphereCollider>().radius = 2f;
        heat.collider.isTrigger = true;
        heat.AddComponent<Rigidbody>().isKinematic = true;
        heat.AddComponent<HeatReceiver>();
        Scenes.Child(body, "Shadow").AddComponent<Projector>();
        GameObject touch = Scenes.Child(body, "Touch");
        touch.layer = Layer.TouchReceiver.ToInt();
        touch.AddComponent<SphereCollider>().radius = 1f;
        touch.AddComponent<TouchReceiver>();
        UnityHost.RegisterResource("Prefabs/Characters/fireman", body);

        GameObject extinguisher = UnityHost.CreatePrefab("PortableExtinguisher");
        UnityHost.RegisterResource("Prefabs/Tools/PortableExtinguisher", extinguisher);

        GameObject axe = UnityHost.CreatePrefab("Axe");
        axe.AddComponent<AudioSource>().clip = SoundClip("Axe", 1f);
        axe.AddComponent<AxeObject>().axeAudio = axe.AddComponent<AudioBase>();
        axe.GetComponent<AxeObject>().axeAudio.playOnAwake = false;
        axe.AddComponent<CarryAnimations>().idleAnimation = Clip("swing", 0.5f);
        UnityHost.RegisterResource("Prefabs/Tools/Axe", axe);

        UnityHost.RegisterResource("Materials/HoseMaterial", new Material(Shader.Find("Diffuse")));
    }

    /// <summary>
    /// The pre-placed fire engine: its model is picked from the saved truck index; its crew is
    /// made and seated in Start; exit points, disembark area and pump sit below it.
    /// </summary>
    static void FireEngine(Vector3 position)
    {
        GameObject target = UnityHost.CreatePrefab("FireEngineTarget");
        target.AddComponent<MovementTarget>();
        target.AddComponent<VectorPointsPathDisplay>();
        target.AddComponent<BlockedByObstacles>();
        GameObject selector = Scenes.Child(target, "ActionSelector");
        selector.AddComponent<FireEngineActionSelector>().autoUpdateCollider = true;
        selector.AddComponent<Rigidbody>().isKinematic = true;

        GameObject truck = new GameObject("FireTruck");
        truck.tag = "FireEngine";
        truck.layer = Layer.Vehicle.ToInt();
        truck.AddComponent<BoxCollider>().size = new Vector3(2, 2, 4);
        truck.AddComponent<Rigidbody>().isKinematic = true;
        truck.AddComponent<Selectable>();
        truck.AddComponent<RestrictedMovement>();
        truck.AddComponent<UnitAI>();
        truck.AddComponent<ActionPerformer>();
        FollowMovementTarget follow = truck.AddComponent<FollowMovementTarget>();
        follow.targetPrefab = target;
        follow.stopWhenTargetMoving = true;
        truck.AddComponent<RotateWheels>();
        Scenes.Child(truck, "Shadow").AddComponent<Projector>();
        GameObject touch = Scenes.Child(truck, "Touch");
        touch.layer = Layer.TouchReceiver.ToInt();
        touch.AddComponent<SphereCollider>().radius = 2f;
        touch.AddComponent<TouchReceiver>();
        Scenes.Child(truck, "DisembarkArea").AddComponent<DisembarkArea>();
        GameObject exits = Scenes.Child(truck, "ExitPoints");
        VehicleExitPoints exitPoints = exits.AddComponent<VehicleExitPoints>();
        exitPoints.points = new[]
        {
            ExitPoint(exits, new Vector3(2.5f, 0, 0)),
            ExitPoint(exits, new Vector3(-2.5f, 0, 0)),
            ExitPoint(exits, new Vector3(2.5f, 0, -3)),
            ExitPoint(exits, new Vector3(-2.5f, 0, -3))
        };
        GameObject pump = Scenes.Child(truck, "Pump");
        pump.AddComponent<SphereCollider>().radius = 1f;
        pump.AddComponent<PumpObject>();

        PrePlacedFireEngine placed = truck.AddComponent<PrePlacedFireEngine>();
        placed.startingStaff = new[] { Unit.Type.Firefighter, Unit.Type.Firefighter };
        placed.sirens = new[] { Sound<AudioBase>(truck, "Siren", 1f) };
        placed.truckParent = Scenes.Child(truck, "Model");
        placed.fireTruck1 = TruckModel(0);
        placed.fireTruck2 = TruckModel(1);
        placed.fireTruck3 = TruckModel(2);
        placed.fireTruck4 = TruckModel(3);
        TankBar(placed);
        truck.transform.position = position;
    }

    static Transform ExitPoint(GameObject parent, Vector3 localPosition)
    {
        GameObject point = Scenes.Child(parent, "ExitPoint");
        point.transform.localPosition = localPosition;
        return point.transform;
    }

    /// <summary>
    /// A truck model with its stats, as the vehicle shop shows them (the first save of a truck's
    /// stats comes from these), and what the menu's purchases change: the painted body, the decals
    /// (one shown), five meshes for each upgrade's levels and the turret, mounted when bought. Its
    /// wheels turn as it drives and its tyres throw mud on rough ground.
    /// </summary>
    static GameObject TruckModel(int id)
    {
        GameObject model = UnityHost.CreatePrefab("FireTruck" + (id + 1));
        FireEngineInfo info = model.AddComponent<FireEngineInfo>();
        MenuScene.SetTruckStats(info, id);
        MovementTargetReference reference = VehicleModelParts(model);
        MeshRenderer paint = info.tiltableSection.AddComponent<MeshRenderer>();
        paint.material = new Material(Shader.Find("Diffuse"));
        info.baseRenderers = new[] { paint };
        info.stripesParent = Scenes.Child(model, "Stripes");
        for (int i = 0; i < 3; i++)
        {
            Scenes.Child(info.stripesParent, "Decal" + (i + 1));
        }
        info.enginePowerVisualUpgrades = UpgradeMeshes(model, "EnginePower");
        info.hoseLengthVisualUpgrades = UpgradeMeshes(model, "HoseLength");
        info.waterCapacityVisualUpgrades = UpgradeMeshes(model, "WaterCapacity");
        info.waterPowerVisualUpgrades = UpgradeMeshes(model, "WaterPower");
        info.turretBase = Scenes.Child(model, "TurretBase");
        info.turret = Scenes.Child(info.turretBase, "Turret");
        info.turretBase.SetActive(false);
        foreach (string wheel in new[] { "WheelFL", "WheelFR", "WheelBL", "WheelBR" })
        {
            Scenes.Child(model, wheel);
        }
        reference.roughEffectParent = Scenes.Child(model, "Mud");
        reference.roughEffectParent.AddComponent<TireMudThrower>();
        Scenes.Child(reference.roughEffectParent, "MudLeft").AddComponent<ParticleSystem>();
        Scenes.Child(reference.roughEffectParent, "MudRight").AddComponent<ParticleSystem>();
        reference.roughEffectParent.SetActive(false);
        return model;
    }

    /// <summary>
    /// The rescue area, with the highlight and the blue lights it turns on while the selected unit
    /// carries a victim.
    /// </summary>
    static void RescueArea(Vector3 position)
    {
        GameObject area = new GameObject("RescueArea");
        area.transform.position = position;
        area.AddComponent<BoxCollider>().size = new Vector3(4, 2, 4);
        RescueArea rescue = area.AddComponent<RescueArea>();
        rescue.highlightEffect = Scenes.Child(area, "Highlight");
        GameObject lights = Scenes.Child(area, "Lights");
        lights.AddComponent<Animation>().AddClip(Clip("TestLights", 1f), "TestLights");
        rescue.lights = lights.AddComponent<LightManager>();
        rescue.lights.WhiteFront = rescue.lights.WhiteSide = rescue.lights.WhiteBack = new GameObject[0];
        rescue.lights.OrangeL = rescue.lights.OrangeR = rescue.lights.RedBack = new GameObject[0];
        rescue.lights.BlueLights = new[] { Scenes.Child(lights, "BlueLight") };
    }

    /// <summary>
    /// The top-down camera that pans on drags and looks at the mission's objects.
    /// </summary>
    static void Camera(BoxCollider ground)
    {
        GameObject cameraObject = new GameObject("Main Camera");
        cameraObject.tag = "MainCamera";
        cameraObject.transform.position = new Vector3(0, 20, 0);
        cameraObject.transform.rotation = Quaternion.Euler(90, 0, 0);
        Camera camera = cameraObject.AddComponent<Camera>();
        camera.orthographic = true;
        camera.orthographicSize = 12;
        cameraObject.AddComponent<AudioSource>();
        // The pan is kept over the map.
        cameraObject.AddComponent<CameraDragPan>().moveArea = ground;
    }

    /// <summary>
    /// The map's floor: the camera's glide, the audio listener and the helicopter's selector cast
    /// against the Floor layer.
    /// </summary>
    static BoxCollider Ground()
    {
        GameObject ground = new GameObject("Ground");
        ground.layer = Layer.Floor.ToInt();
        BoxCollider box = ground.AddComponent<BoxCollider>();
        box.size = new Vector3(200, 1, 200);
        box.center = new Vector3(0, -0.5f, 0);
        return box;
    }

    /// <summary>
    /// The audio manager with its listener, which it sets on the floor, one notification sound
    /// (a blank clip of three seconds, named after its command) for each command that the code
    /// plays, and the level's music.
    /// </summary>
    static void Audio()
    {
        GameObject audio = new GameObject("AudioManager");
        audio.tag = "audioManager";
        AudioManager manager = audio.AddComponent<AudioManager>();
        manager.audioListener = Scenes.Child(audio, "AudioListener");
        GeneralNotificationSound.Command[] played =
        {
            GeneralNotificationSound.Command.DoorDestroyed, GeneralNotificationSound.Command.FlammableIgnited,
            GeneralNotificationSound.Command.Distress, GeneralNotificationSound.Command.PickedUpVictim,
            GeneralNotificationSound.Command.TankEmpty, GeneralNotificationSound.Command.TankFull,
            GeneralNotificationSound.Command.LevelWin, GeneralNotificationSound.Command.LevelLose,
            GeneralNotificationSound.Command.VehicleDeployed
        };
        manager.generalSounds = new GeneralNotificationSound[played.Length];
        for (int i = 0; i < played.Length; i++)
        {
            manager.generalSounds[i] = Sound<GeneralNotificationSound>(audio, played[i].ToString(), 3f);
            manager.generalSounds[i].command = played[i];
        }
        Music();
    }

    /// <summary>
    /// The scene's background music: a looping source tagged as the audio manager gathers music,
    /// played from the start at the saved music volume.
    /// </summary>
    public static void Music()
    {
        GameObject music = new GameObject("Music");
        music.tag = "MUSIC_SOURCE";
        AudioSource source = music.AddComponent<AudioSource>();
        source.clip = SoundClip("Music", 1f);
        source.loop = true;
        music.AddComponent<AudioBase>();
    }

    /// <summary>
    /// Taps select units; drags move the unit under the finger or pan the camera. (GestureEvents is
    /// left out: it hands every drag to the camera as well, so the view would slide under a unit
    /// being dragged.)
    /// </summary>
    static void Input()
    {
        GameObject input = new GameObject("Input");
        MobileInputController controller = input.AddComponent<MobileInputController>();
        controller.tapRecognizer = input.AddComponent<TapRecognizer>();
        controller.dragRecognizer = input.AddComponent<DragRecognizer>();
    }

    static MissionBackLog MissionLog(GameObject hud)
    {
        GameObject logObject = Scenes.Child(hud, "MissionLog");
        logObject.tag = "TutorialHelpWindow";
        MissionBackLog log = logObject.AddComponent<MissionBackLog>();
        log.missionLineParent = Scenes.Child(logObject, "MissionLine");
        log.currentLineCharacter = Scenes.Child(log.missionLineParent, "LineCharacter").AddComponent<UISprite>();
        log.currentLineText = Scenes.Child(log.missionLineParent, "LineText").AddComponent<UILabel>();
        log.currentLineBackground = Scenes.Child(log.missionLineParent, "LineBackground").AddComponent<UIWidget>();
        log.missionLineVisiblePosition = Scenes.Child(logObject, "LineVisible").AddComponent<UIWidget>().transform;
        log.missionLineHiddenPosition = Scenes.Child(logObject, "LineHidden").AddComponent<UIWidget>().transform;
        log.missionLogBtn = Button(logObject, "MissionLogButton", log, "LineClicked");
        log.missionLogParent = Scenes.Child(logObject, "Log");
        log.logTable = Scenes.Child(log.missionLogParent, "LogTable").AddComponent<UITable>();
        log.scrollView = log.missionLogParent.AddComponent<UIScrollView>();
        Button(log.missionLogParent, "HideLog", log, "HideLog");

        GameObject line = UnityHost.CreatePrefab("LogLine");
        MissionLogLine logLine = line.AddComponent<MissionLogLine>();
        logLine.charFace = Scenes.Child(line, "Face").AddComponent<UISprite>();
        logLine.text = Scenes.Child(line, "Text").AddComponent<UILabel>();
        logLine.background = Scenes.Child(line, "Background").AddComponent<UISprite>();
        log.logPrefab = line;
        return log;
    }

    /// <summary>
    /// The HUD: the mission clock, the start button and the overlay it clears, pause menu,
    /// power-ups, support vehicles and the end screen.
    /// </summary>
    static void Hud(GameObject hud, LevelRandomizer randomizer, MissionBackLog log)
    {
        GameObject playing = Scenes.Child(hud, "PlayingHud");
        GameObject clock = Scenes.Child(playing, "MissionTime");
        clock.tag = "MissionTimeLabel";
        clock.AddComponent<UILabel>();

        GamePausedOverlay overlay = Scenes.Child(hud, "GamePausedOverlay").AddComponent<GamePausedOverlay>();
        overlay.gameObject.AddComponent<UISprite>().spriteName = "overlay";

        GameObject vehicles = Scenes.Child(playing, "SupportVehicles");
        SupportVehicleDialog supportVehicles = vehicles.AddComponent<SupportVehicleDialog>();
        supportVehicles.scrollView = Scenes.Child(vehicles, "ScrollView");
        SupportVehicles(supportVehicles, randomizer);

        SingleUsePowerUps powerUps = PowerUps(playing);

        GameObject pauseMenu = Scenes.Child(hud, "PauseMenu");
        OpenPauseMenu openPause = pauseMenu.AddComponent<OpenPauseMenu>();
        openPause.missionLog = log;
        openPause.menuPanel = Scenes.Child(pauseMenu, "PausePanel").transform;
        Scenes.Child(openPause.menuPanel.gameObject, "PauseTitle").AddComponent<UILabel>().text = "PAUSED";
        GameObject pauseButtons = Scenes.Child(openPause.menuPanel.gameObject, "PauseButtons");
        Scenes.Child(pauseButtons, "Resume").AddComponent<ClosePauseMenu>();
        Scenes.Child(pauseButtons, "Restart").AddComponent<ReloadCurrentScene>();
        LeaveMissionButton leave = Scenes.Child(pauseButtons, "LeaveMission").AddComponent<LeaveMissionButton>();
        leave.sceneToLoad = SceneConfig.GetSceneName(SceneConfig.Scene.LevelSelection);
        Scenes.Child(playing, "Pause").AddComponent<PauseButton>().pauseMenu = openPause;
        Scenes.Child(playing, "Disembark").AddComponent<DisembarkButton>();
        ActionMenu(playing);
        // The troop cards' collapse button, as Tutorial1's second phase asks.
        Sprite(Button(playing, "TroopCards", randomizer.GetComponent<MissionController>(), "TroopcardsCollapsed"), "troopcards");
        PowerUpUi(hud);

        GameObject start = Scenes.Child(hud, "StartMission");
        start.AddComponent<UILabel>().text = "START";
        UIButton startButton = start.AddComponent<UIButton>();
        startButton.onClick.Add(new EventDelegate(randomizer, "StartGame"));
        startButton.onClick.Add(new EventDelegate(overlay, "GameStarted"));
        startButton.onClick.Add(new EventDelegate(supportVehicles, "GameStarted"));
        startButton.onClick.Add(new EventDelegate(supportVehicles, "StartTween"));
        startButton.onClick.Add(new EventDelegate(powerUps, "GameStarted"));
        randomizer.startButton = start;

        EndScreen(hud, playing);
    }

    /// <summary>
    /// The label that names the power-up a pickup gave; hidden until then. It is the HUD's, so it
    /// goes with the mission's level.
    /// </summary>
    static void PowerUpUi(GameObject hud)
    {
        PowerUpUiHandler handler = Scenes.Child(hud, "PowerUpUi").AddComponent<PowerUpUiHandler>();
        handler.label = Label(handler.gameObject, "PowerUpText");
        handler.label.gameObject.SetActive(false);
    }

    /// <summary>
    /// The menu of action buttons beside the selected unit: a grid that ActionSelectionMenu fills
    /// with one button per action type, made from the prefab at the action's ButtonPrefabPath. A
    /// click on a button taps its touch receiver, which picks the action.
    /// </summary>
    static void ActionMenu(GameObject playing)
    {
        GameObject menu = Scenes.Child(playing, "ActionSelectionMenu");
        menu.AddComponent<UIWidget>();
        menu.AddComponent<UIGrid>();
        menu.AddComponent<ActionSelectionMenu>();
        string[] buttons =
        {
            "Extinguish", "PickUpVictim", "TakeHose", "RemoveHose", "BreakObstriction", "ConnectRefillHoseToHydrant",
            "ConnectRefillHoseToFiretruck", "EnterVehicle", "SolveDependency", "OpenPowerUp", "DropVictim",
            "RescueAbove", "MoveObstacle"
        };
        foreach (string name in buttons)
        {
            GameObject button = UnityHost.CreatePrefab(name + "Button");
            button.AddComponent<UISprite>().spriteName = name;
            TouchReceiver touch = button.AddComponent<TouchReceiver>();
            button.AddComponent<UIButton>().onClick.Add(new EventDelegate(touch, "Tap"));
            button.AddComponent<ActionButton>();
            UnityHost.RegisterResource("Prefabs/GUI/ActionButtons/" + name, button);
        }
    }

    /// <summary>
    /// The power-ups: the copter's icon (shown when a pickup gives it) with the button that calls
    /// the helicopter, the OK/cancel pair for its destination, and the buttons that spend a saved
    /// extinguisher refill or turret; each shows its icon, and the amount badge under it is the part
    /// that SingleUsePowerUps hides. At a count of 0 they open the store dialog.
    /// </summary>
    static SingleUsePowerUps PowerUps(GameObject playing)
    {
        GameObject parent = Scenes.Child(playing, "PowerUps");
        parent.tag = "PowerUpUiParent";
        SingleUsePowerUps powerUps = parent.AddComponent<SingleUsePowerUps>();
        powerUps.copterIcon = Scenes.Child(parent, "Copter");
        powerUps.copterLabel = Scenes.Child(powerUps.copterIcon, "Amount").AddComponent<UILabel>();
        Sprite(Button(powerUps.copterIcon, "CopterButton", powerUps, "CallHelicopter"), "powerup_helicopter");
        GameObject extinguisher = Sprite(Button(parent, "ExtinguisherButton", powerUps, "ExtinguisherClicked"), "extinguisher").gameObject;
        powerUps.extinguisherIcon = Scenes.Child(extinguisher, "Badge");
        powerUps.extinguisherLabel = Label(powerUps.extinguisherIcon, "Amount");
        GameObject turret = Sprite(Button(parent, "TurretButton", powerUps, "TurretClicked"), "powerup_watercannon").gameObject;
        powerUps.turretIcon = Scenes.Child(turret, "Badge");
        powerUps.turretLabel = Label(powerUps.turretIcon, "Amount");
        powerUps.okButton = Sprite(Button(parent, "PowerUpOk", powerUps, "OkPressed"), "ok");
        powerUps.cancelButton = Sprite(Button(parent, "PowerUpCancel", powerUps, "CancelPressed"), "cancel");
        powerUps.destinationSelectPrefab = DestinationSelectPrefab();
        powerUps.fireHelicopterPrefab = FireHelicopterPrefab();
        powerUps.inAppParentPrefab = StorePrefab();
        return powerUps;
    }

    /// <summary>
    /// The helicopter's destination: a movement target that the player drags by its touch
    /// receiver, with the range of the water drop around it.
    /// </summary>
    static GameObject DestinationSelectPrefab()
    {
        GameObject select = UnityHost.CreatePrefab("DestinationSelect");
        select.AddComponent<MovementTarget>();
        GameObject touch = Scenes.Child(select, "Touch");
        touch.layer = Layer.TouchReceiver.ToInt();
        touch.AddComponent<SphereCollider>().radius = 2f;
        touch.AddComponent<TouchReceiver>();
        Scenes.Child(select, "Range").AddComponent<VectrosityRangeIndicator>();
        return select;
    }

    /// <summary>
    /// The water helicopter: its spray and propeller, and the trigger (with a kinematic body) that
    /// CallFireHelicopter sizes to find the fires below it.
    /// </summary>
    static GameObject FireHelicopterPrefab()
    {
        GameObject copter = UnityHost.CreatePrefab("FireHelicopter");
        copter.AddComponent<CapsuleCollider>().isTrigger = true;
        copter.AddComponent<Rigidbody>().isKinematic = true;
        FireHelicopter helicopter = copter.AddComponent<FireHelicopter>();
        helicopter.spray = Scenes.Child(copter, "Spray").AddComponent<ParticleSystem>();
        helicopter.propeller = Scenes.Child(copter, "Propeller");
        return copter;
    }

    /// <summary>
    /// The power-up store that SingleUsePowerUps opens: its panel, the content with one category
    /// per power-up and one item per pack, and its close button.
    /// </summary>
    static GameObject StorePrefab()
    {
        GameObject store = UnityHost.CreatePrefab("InAppPurchaseDialog");
        InAppPurchaseDialog dialog = store.AddComponent<InAppPurchaseDialog>();
        dialog.myPanel = store.AddComponent<UIPanel>();
        dialog.iapParent = Scenes.Child(store, "StoreContent");
        dialog.categoryGrid = Scenes.Child(dialog.iapParent, "CategoryGrid").AddComponent<UIGrid>();
        dialog.itemGrid = Scenes.Child(dialog.iapParent, "ItemGrid").AddComponent<UIGrid>();
        Button(dialog.iapParent, "StoreCloseButton", dialog, "CloseClicked");
        dialog.categoryPrefab = UnityHost.CreatePrefab("StoreCategory");
        InAppCategory category = dialog.categoryPrefab.AddComponent<InAppCategory>();
        category.icon = Scenes.Child(dialog.categoryPrefab, "Icon").AddComponent<UISprite>();
        category.background = dialog.categoryPrefab.AddComponent<UISprite>();
        dialog.categoryPrefab.AddComponent<UIButton>().onClick.Add(new EventDelegate(category, "Clicked"));
        dialog.itemPrefab = UnityHost.CreatePrefab("StoreItem");
        InAppItem item = dialog.itemPrefab.AddComponent<InAppItem>();
        item.priceLabel = Label(dialog.itemPrefab, "Price");
        item.amountLabel = Label(dialog.itemPrefab, "Amount");
        item.topSellerObj = Scenes.Child(dialog.itemPrefab, "TopSeller");
        dialog.itemPrefab.AddComponent<UIButton>().onClick.Add(new EventDelegate(item, "Clicked"));
        return store;
    }

    /// <summary>
    /// The results panel that LevelEndScreenController shows when the mission ends, with its
    /// retry, share and back buttons.
    /// </summary>
    static void EndScreen(GameObject hud, GameObject playing)
    {
        GameObject endObject = Scenes.Child(hud, "EndScreen");
        LevelEndScreenController end = endObject.AddComponent<LevelEndScreenController>();
        GameObject panel = Scenes.Child(endObject, "EndPanel");
        end.UIsToActivate = new[] { panel };
        end.UIsToDeactivate = new[] { playing };
        end.mainTitle = Label(panel, "MainTitle");
        end.succesTitle = Label(panel, "SuccessTitle");
        end.actorSprite = Scenes.Child(panel, "Actor").AddComponent<UISprite>();
        end.extinguishedFiresValue = Label(panel, "FiresValue");
        end.victimsSavedValue = Label(panel, "VictimsValue");
        end.obstaclesValue = Label(panel, "ObstaclesValue");
        end.firefightersValue = Label(panel, "FirefightersValue");
        end.timeLeftValue = Label(panel, "TimeLeftValue");
        end.totalScoreValue = Label(panel, "TotalScoreValue");
        end.timeLabel = Label(panel, "TimeLabel");
        end.newRecordLabel = Label(panel, "NewRecordLabel");
        end.audioClipVictory = SoundClip("Victory", 1f);
        end.retryButton = Button(panel, "Retry", end, "HandleRetryButtonPressed").gameObject;
        end.shareButton = Button(panel, "Share", end, "ShareResultToFB").gameObject;
        GameObject back = Scenes.Child(panel, "LevelClear");
        back.AddComponent<LeaveMissionButton>().sceneToLoad = SceneConfig.GetSceneName(SceneConfig.Scene.LevelSelection);
        end.levelClearButton = back;
    }

    static UILabel Label(GameObject parent, string name)
    {
        return Scenes.Child(parent, name).AddComponent<UILabel>();
    }

    static UISprite Sprite(UIButton button, string spriteName)
    {
        UISprite sprite = button.gameObject.AddComponent<UISprite>();
        sprite.spriteName = spriteName;
        return sprite;
    }

    static UIButton Button(GameObject parent, string name, MonoBehaviour target, string method)
    {
        UIButton button = Scenes.Child(parent, name).AddComponent<UIButton>();
        button.onClick.Add(new EventDelegate(target, method));
        return button;
    }

    /// <summary>
    /// A fireman body's animation, carrier, animator with its clips, and its StaffAI.
    /// </summary>
    public static StaffAI FiremanAnimations(GameObject body)
    {
        body.AddComponent<Animation>();
        body.AddComponent<AnimatedObjectCarrier>();
        FiremanAnimator animator = body.AddComponent<FiremanAnimator>();
        animator.idleAnimation = Clip("idle", 1f);
        animator.movingAnimation = Clip("walk", 1f);
        animator.runAnimation = Clip("run", 1f);
        animator.pickUpAnimation = Clip("pickUp", 0.5f);
        animator.placeAnimation = Clip("place", 0.5f);
        animator.examineAnimation = Clip("examine", 1f);
        animator.triageAnimation = Clip("triage", 1f);
        animator.extractVictimAnimation = Clip("extract", 1f);
        animator.useToolAnimation = Clip("useTool", 1f);
        StaffAI ai = body.AddComponent<StaffAI>();
        ai.collapseAnimations = new[] { Clip("collapse", 1f) };
        return ai;
    }

    public static AnimationClip Clip(string name, float length)
    {
        AnimationClip clip = new AnimationClip();
        clip.name = name;
        clip.length = length;
        return clip;
    }

    /// <summary>
    /// A sound that the code plays on demand, so silent at load: a child with its sound component
    /// and a blank clip named after it.
    /// </summary>
    public static T Sound<T>(GameObject parent, string name, float length) where T : AudioBase
    {
        GameObject go = Scenes.Child(parent, name);
        go.AddComponent<AudioSource>().clip = SoundClip(name, length);
        T sound = go.AddComponent<T>();
        sound.playOnAwake = false;
        return sound;
    }

    /// <summary>
    /// A blank audio clip named after its sound, as the audio manager tells sounds apart by name.
    /// </summary>
    public static AudioClip SoundClip(string name, float length)
    {
        AudioClip clip = new AudioClip();
        clip.name = name;
        clip.length = length;
        return clip;
    }
}
