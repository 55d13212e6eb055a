using System.IO;
using System.Linq;
using Fragment;
using Fragment.RescueMobile;
using Fragment.RescueMobile.FireSimulation;
using Fragment.RescueMobile.SelectionSystem;
using UnityEngine;
using Xunit;

/// <summary>
/// The mission flow through the mission scene as the menu loads it: the start button, the
/// objectives spawned from the level's markers, the clock, the win and loss checks, the end screen
/// and its retry button, random levels and the pause menu.
/// </summary>
[Collection("engine")]
public class MissionFlowTests
{
    [Fact]
    public void StartButtonStartsTheMissionWithItsObjectivesAndClock()
    {
        Rigs.LoadMission(MissionObjective.Missions.HouseAndVictim_1);
        Assert.False(MissionStatusManager.Instance.MissionRunning);
        Assert.Equal(360f, MissionStatusManager.Instance.missionTime);

        Click("StartMission");
        UnityHost.Run(2f);

        Assert.True(MissionStatusManager.Instance.MissionRunning);
        Assert.False(Object.FindObjectOfType<LevelRandomizer>().startButton.activeSelf);
        Assert.Equal(1, FireManager.Instance.AllBurningObjectCount);
        Assert.Single(Object.FindObjectsOfType<VictimObject>());
        Assert.True(MissionStatusManager.Instance.missionTime < 359f);
    }

    [Fact]
    public void ReplayOfAPassedMissionPaysNothingAndKeepsTheBestTime()
    {
        Rigs.LoadMission(MissionObjective.Missions.HouseAndVictim_1, () =>
        {
            PlayerPrefs.SetInt("Level_HouseAndVictim_1_passed", 1);
            PlayerPrefs.SetInt("Level_HouseAndVictim_1_passTime", 5);
        });
        // Nothing sounds at load but the level's music.
        Assert.Equal(new[] { "Music" }, Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name));
        Click("StartMission");
        UnityHost.Run(3f);
        int coinsBefore = CurrencyUtility.GetSoftCurrencyValue();

        PutOutFireAndRescueVictim();
        Assert.True(EndSound("LevelWin").isPlaying);
        UnityHost.Run(1f);
        // The win sound plays while the others are lowered.
        Assert.Equal(1f, EndSound("LevelWin").volume);
        Assert.True(GameObject.FindWithTag("MUSIC_SOURCE").GetComponent<AudioSource>().volume < 0.5f);
        Assert.True(GameObject.Find("Siren").GetComponent<AudioSource>().volume < 0.5f);
        UnityHost.Run(7f);

        Assert.True(MissionStatusManager.Instance.LevelPassed());
        Assert.Equal("0", GameObject.Find("TotalScoreValue").GetComponent<UILabel>().text);
        Assert.Equal(coinsBefore, CurrencyUtility.GetSoftCurrencyValue());
        Assert.Equal(5, PlayerPrefs.GetInt("Level_HouseAndVictim_1_passTime", -1));
        Assert.False(Object.FindObjectOfType<LevelEndScreenController>().newRecordLabel.gameObject.activeSelf);
    }

    [Fact]
    public void MissionIsLostWhenTimeRunsOutAndRetryReloadsTheLevel()
    {
        Rigs.LoadMission(MissionObjective.Missions.HouseAndVictim_1);
        Click("StartMission");
        int coinsBefore = CurrencyUtility.GetSoftCurrencyValue();

        UnityHost.Run(361f);
        Assert.True(EndSound("LevelLose").isPlaying);
        UnityHost.Run(7f);

        Assert.Equal(MissionStatusManager.MissionFailType.TimeOut, MissionStatusManager.Instance.FailType);
        Assert.False(MissionStatusManager.Instance.LevelPassed());
        Assert.True(GameObject.Find("EndPanel").activeSelf);
        Assert.Equal("0", GameObject.Find("TotalScoreValue").GetComponent<UILabel>().text);
        Assert.Equal(coinsBefore, CurrencyUtility.GetSoftCurrencyValue());
        Assert.Equal(0, PlayerPrefs.GetInt("Level_HouseAndVictim_1_passed", 0));
        Assert.False(Object.FindObjectOfType<LevelEndScreenController>().shareButton.activeSelf);

        Click("Retry");
        UnityHost.Step();

        Assert.Equal(IxberioStatics.LevelOffset, Application.loadedLevel);
        Assert.True(Object.FindObjectOfType<LevelRandomizer>().startButton.activeSelf);
        Assert.False(MissionStatusManager.Instance.MissionRunning);
        Assert.Equal(360f, MissionStatusManager.Instance.missionTime);
        Assert.Equal(MissionStatusManager.MissionFailType.None, MissionStatusManager.Instance.FailType);
        // The reloaded level's power-up label, alone, is the one its pickups report to.
        Assert.Same(Object.FindObjectsOfType<PowerUpUiHandler>().Single(), MonoSingleton<PowerUpUiHandler>.Instance);
    }

    [Fact]
    public void Tutorial1IsPlayedThroughToItsLastPhase()
    {
        Rigs.LoadMission(MissionObjective.Missions.Tutorial1);
        Assert.False(MissionController.Instance.allowMove);

        Click("StartMission");
        UnityHost.Run(3f);
        Assert.Equal(MissionController.GenericPhases.Phase1, MissionController.Instance.CurrentPhaseIndex);
        // The big fire waits for phase 6.
        Assert.Single(Object.FindObjectsOfType<Fire>());
        GameObject engine = GameObject.FindWithTag("FireEngine");
        PumpObject pump = engine.GetComponentInChildren<PumpObject>();
        Assert.Same(engine.GetComponent<FireEngineObject>().CurrentUnit, Unit.SelectedUnit);
        Assert.True(MissionController.Instance.allowMove);

        // Phase 1: the engine is driven into its area.
        Rigs.DragOver(engine.transform.position, GameObject.Find("Tutorial1Trigger1").transform.position);
        Program.Run("wait 8");
        Assert.Equal(MissionController.GenericPhases.Phase2, MissionController.Instance.CurrentPhaseIndex);
        // Phase 2: the troop cards are collapsed; 3: the crew gets out; 4: a fireman is moved.
        Click("TroopCards");
        Assert.Equal(MissionController.GenericPhases.Phase3, MissionController.Instance.CurrentPhaseIndex);
        Firefighter[] crew = Rigs.Disembark();
        Fire fire = Object.FindObjectOfType<Fire>();
        Rigs.DragOver(crew[0].Position, fire.transform.position + new Vector3(-4, 0, 0));
        Program.Run("wait 5");
        Assert.Equal(MissionController.GenericPhases.Phase5, MissionController.Instance.CurrentPhaseIndex);
        // Phase 5: the fire is put out; 6: the hose empties the tank on the big fire.
        Click("Extinguish");
        Program.Run("wait 6");
        Assert.Equal(MissionController.GenericPhases.Phase6, MissionController.Instance.CurrentPhaseIndex);
        Fire bigFire = Object.FindObjectsOfType<Fire>().Single(f => f.IsBurning);
        Rigs.DragOver(crew[1].Position, pump.transform.position + new Vector3(2.5f, 0, 0));
        Program.Run("wait 3");
        Click("TakeHose");
        Program.Run("wait 3");
        Rigs.DragOver(crew[1].Position, bigFire.transform.position + new Vector3(0, 0, -5));
        Program.Run("wait 4");
        Click("Extinguish");
        Program.Run("wait 130");
        // Phase 7: the emptied hose is put away; 8: the engine drives to the hydrant.
        Assert.Equal(MissionController.GenericPhases.Phase8, MissionController.Instance.CurrentPhaseIndex);
        Rigs.DragOver(engine.transform.position, new Vector3(0, 0, -9));
        Program.Run("wait 8");
        Assert.Equal(MissionController.GenericPhases.Phase9, MissionController.Instance.CurrentPhaseIndex);
        // Phase 9: a supply hose from the hydrant refills the tank.
        HydrantObject hydrant = Object.FindObjectOfType<HydrantObject>();
        Rigs.DragOver(crew[0].Position, hydrant.transform.position + new Vector3(0, 0, 1.5f));
        Program.Run("wait 8");
        Click("ConnectRefillHoseToHydrant");
        Program.Run("wait 4");
        Rigs.DragOver(crew[0].Position, engine.transform.position + new Vector3(-2, 0, 1));
        Program.Run("wait 4");
        Click("ConnectRefillHoseToFiretruck");
        Program.Run("wait 4");

        Assert.Equal(MissionController.GenericPhases.Phase10, MissionController.Instance.CurrentPhaseIndex);
        Assert.Contains("label LineText: MISSION_1_LINE_11", Program.Screen());
    }

    [Fact]
    public void RandomMissionSpawnsItsObjectivesWithinItsLimits()
    {
        Rigs.StartProcess(Rigs.NewPrefsFile());
        Scenes.Register();
        MissionObjective.MissionDescription random = MissionObjective.GetRandomMission((int)MissionObjective.Regions.Countryside);
        Assert.True(random.isRandom);
        LevelStartArguments.Instance.startLevelAsRandom = true;
        Application.LoadLevel(IxberioStatics.LevelOffset);
        UnityHost.Step();
        Assert.Equal(IxberioStatics.defaultMissionTime, MissionStatusManager.Instance.missionTime);
        Click("StartMission");
        UnityHost.Run(1f);

        Assert.Equal(0f, LevelStartArguments.Instance.randomMinLimit);
        Assert.Equal(IxberioStatics.randomMissionRange, LevelStartArguments.Instance.randomMaxLimit);
        // One marker each: at least one fire, victim and hydrant; the power-up too.
        Assert.Single(Object.FindObjectsOfType<Fire>());
        Assert.Single(Object.FindObjectsOfType<VictimObject>());
        Assert.Single(Object.FindObjectsOfType<HydrantObject>());
        Assert.Single(Object.FindObjectsOfType<PowerUp>());
        // Random levels have no dependencies: each is solved and hidden.
        Dependency valve = Object.FindObjectOfType<LevelRandomizer>().dependencyParent.GetComponentInChildren<Dependency>(true);
        Assert.True(valve.isSolved);
        Assert.False(valve.gameObject.activeSelf);
        Assert.True(MissionStatusManager.Instance.MissionRunning);
    }

    [Fact]
    public void PauseMenuStopsTheClockAndResumeRestartsIt()
    {
        Rigs.LoadMission(MissionObjective.Missions.HouseAndVictim_1);
        Click("StartMission");
        UnityHost.Run(1f);
        float clock = MissionStatusManager.Instance.missionTime;

        Click("Pause");
        UnityHost.Run(3f);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(GameObject.Find("PausePanel").activeSelf);
        Assert.Equal(clock, MissionStatusManager.Instance.missionTime, 2);

        Click("Resume");
        UnityHost.Run(3f);
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(GameObject.Find("PausePanel"));
        Assert.True(MissionStatusManager.Instance.missionTime < clock - 2.5f);
    }

    [Fact]
    public void DisembarkRightAfterStartLetsTheCrewOut()
    {
        Rigs.LoadMission(MissionObjective.Missions.HouseAndVictim_1);
        // As at a fresh start, nothing has been tapped yet.
        SelectionController.ActiveInstance.CurrentSelection = null;
        Click("StartMission");
        UnityHost.Run(2f);
        Vehicle engine = (Vehicle)GameObject.FindWithTag("FireEngine").GetComponent<FireEngineObject>().CurrentUnit;

        Click("Disembark");

        Firefighter[] crew = StaffManager.Instance.allUnits.OfType<Firefighter>().ToArray();
        Assert.Equal(2, crew.Length);
        Assert.All(crew, c => Assert.False(c.IsInVehicle));
        Assert.Empty(engine.GetAllStaffMembersInVehicle());
        // The last one out is selected.
        Assert.Same(crew[1], Unit.SelectedUnit);
    }

    [Fact]
    public void SavedExtinguisherRefillIsSpentAndAtZeroTheStoreOpensAndPausesTheGame()
    {
        Rigs.LoadMission(MissionObjective.Missions.HouseAndVictim_1, () => PlayerPrefs.SetInt("IncreaseExtinguisher_amount", 1));
        Click("StartMission");
        UnityHost.Run(2f);
        Firefighter[] crew = Rigs.Disembark();
        crew[0].HandExtinguisher.ExtinguishantAmount = 10f;

        Click("ExtinguisherButton");
        Assert.Equal(crew[0].HandExtinguisher.MaxAmountOfExtinguishant, crew[0].HandExtinguisher.ExtinguishantAmount);
        Assert.Equal(0, PlayerPrefs.GetInt("IncreaseExtinguisher_amount", -1));
        Assert.DoesNotContain("InAppPurchaseDialog", Program.Screen());

        Click("ExtinguisherButton");
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("panel InAppPurchaseDialog(Clone) alpha 1", Program.Screen());
        Assert.Contains("label Amount: x5", Program.Screen());
        // Billing answers unpaid: a pack clicked grants nothing.
        Click("StoreItem(Clone)");
        Assert.Equal(0, PlayerPrefs.GetInt("IncreaseExtinguisher_amount", -1));
        Click("StoreCloseButton");
        Assert.Equal(1f, Time.timeScale);
        Assert.DoesNotContain("InAppPurchaseDialog", Program.Screen());
    }

    // ---- Driving the scene as the player and the menu do ----

    private static void Click(string name)
    {
        Program.Run("click " + name);
    }

    /// <summary>
    /// The player's round of the mission level: the crew get out, one puts out the fire with his
    /// hand extinguisher, the other carries the victim to the rescue area.
    /// </summary>
    private static void PutOutFireAndRescueVictim()
    {
        // The engine is tapped and the disembark button lets its crew out.
        Tap(GameObject.FindWithTag("FireEngine").transform.position);
        Click("Disembark");
        Firefighter[] crew = StaffManager.Instance.allUnits.OfType<Firefighter>().ToArray();
        Assert.Equal(2, crew.Length);
        Fire fire = Object.FindObjectOfType<Fire>();
        VictimObject victim = Object.FindObjectOfType<VictimObject>();
        GameObject rescueArea = GameObject.Find("RescueArea");

        // A unit's action menu is for the selected unit: the one just dragged.
        DragUnit(crew[0], fire.transform.position + new Vector3(-2.5f, 0, 0));
        UnityHost.Run(4f);
        Click("Extinguish");
        UnityHost.Run(3f);
        Assert.True(fire.Health < 100f);

        DragUnit(crew[1], victim.transform.position + new Vector3(1.5f, 0, 0));
        UnityHost.Run(5f);
        Click("PickUpVictim");
        UnityHost.Run(3f);
        Assert.True(victim.IsCarried);
        DragUnit(crew[1], rescueArea.transform.position + new Vector3(2.5f, 0, 0));
        // Up to the frame that ends the mission.
        for (int frame = 0; frame < 600 && MissionStatusManager.Instance.MissionRunning; frame++)
        {
            UnityHost.Step();
        }

    }

    private static void Tap(Vector3 world)
    {
        Vector3 screen = Camera.main.WorldToScreenPoint(world);
        UnityHost.SetMouse(screen, true);
        UnityHost.Step();
        UnityHost.SetMouse(screen, false);
        UnityHost.Step();
    }

    /// <summary>
    /// A finger drag from the unit to the given place, as the player moves a unit.
    /// </summary>
    private static void DragUnit(Unit unit, Vector3 to)
    {
        Camera camera = Camera.main;
        Vector3 from = camera.WorldToScreenPoint(unit.Position);
        Vector3 end = camera.WorldToScreenPoint(to);
        UnityHost.SetMouse(from, true);
        UnityHost.Step();
        for (int i = 1; i <= 20; i++)
        {
            UnityHost.SetMouse(Vector3.Lerp(from, end, i / 20f), true);
            UnityHost.Step();
        }
        UnityHost.SetMouse(end, false);
        UnityHost.Step();
    }

    /// <summary>
    /// The audio manager's notification sound for the given command.
    /// </summary>
    private static AudioSource EndSound(string command)
    {
        return GameObject.Find("AudioManager").transform.Find(command).GetComponent<AudioSource>();
    }
}
