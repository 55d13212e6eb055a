using System.IO;
using System.Linq;
using Fragment.RescueMobile;
using Fragment.RescueMobile.FireSimulation;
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
        Load(MissionObjective.Missions.HouseAndVictim_1);
        Assert.False(MissionStatusManager.Instance.MissionRunning);
        Assert.Equal(360f, MissionStatusManager.Instance.missionTime);

        Click("StartMission");
        UnityHost.Run(2f);

        Assert.True(MissionStatusManager.Instance.MissionRunning);
        Assert.False(Object.FindObjectOfType<LevelRandomizer>().startButton.activeSelf);
        Assert.Equal(1, FireManager.Instance.AllBurningObjectCount);
        Assert.Equal(1, Object.FindObjectsOfType<VictimObject>().Length);
        Assert.True(MissionStatusManager.Instance.missionTime < 359f);
    }

    [Fact]
    public void ReplayOfAPassedMissionPaysNothingAndKeepsTheBestTime()
    {
        Load(MissionObjective.Missions.HouseAndVictim_1, () =>
        {
            PlayerPrefs.SetInt("Level_HouseAndVictim_1_passed", 1);
            PlayerPrefs.SetInt("Level_HouseAndVictim_1_passTime", 5);
        });
        Click("StartMission");
        UnityHost.Run(3f);
        int coinsBefore = CurrencyUtility.GetSoftCurrencyValue();

        PutOutFireAndRescueVictim();
        UnityHost.Run(8f);

        Assert.True(MissionStatusManager.Instance.LevelPassed());
        Assert.Equal("0", GameObject.Find("TotalScoreValue").GetComponent<UILabel>().text);
        Assert.Equal(coinsBefore, CurrencyUtility.GetSoftCurrencyValue());
        Assert.Equal(5, PlayerPrefs.GetInt("Level_HouseAndVictim_1_passTime", -1));
        Assert.False(Object.FindObjectOfType<LevelEndScreenController>().newRecordLabel.gameObject.activeSelf);
    }

    [Fact]
    public void MissionIsLostWhenTimeRunsOutAndRetryReloadsTheLevel()
    {
        Load(MissionObjective.Missions.HouseAndVictim_1);
        Click("StartMission");
        int coinsBefore = CurrencyUtility.GetSoftCurrencyValue();

        UnityHost.Run(368f);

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
    }

    [Fact]
    public void ScriptedTutorialAdvancesWhenTheEngineIsDrivenIntoItsTrigger()
    {
        Load(MissionObjective.Missions.Tutorial1);
        Assert.False(MissionController.Instance.allowMove);

        Click("StartMission");
        UnityHost.Run(3f);
        Assert.Equal(MissionController.GenericPhases.Phase1, MissionController.Instance.CurrentPhaseIndex);
        GameObject engine = GameObject.FindWithTag("FireEngine");
        Assert.Same(engine.GetComponent<FireEngineObject>().CurrentUnit, Unit.SelectedUnit);
        Assert.True(MissionController.Instance.allowMove);
        GameObject trigger = GameObject.Find("Tutorial1Trigger1");
        Assert.True(trigger.activeSelf);

        DragUnit(engine.GetComponent<FireEngineObject>().CurrentUnit, trigger.transform.position);
        UnityHost.Run(8f);

        Assert.Equal(MissionController.GenericPhases.Phase2, MissionController.Instance.CurrentPhaseIndex);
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
        Load(MissionObjective.Missions.HouseAndVictim_1);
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

    // ---- Driving the scene as the player and the menu do ----

    /// <summary>
    /// The menu's part: the mission is chosen (with the saved data set first) and its scene
    /// loaded.
    /// </summary>
    private static void Load(MissionObjective.Missions mission, System.Action savedData = null)
    {
        Rigs.StartProcess(Rigs.NewPrefsFile());
        Scenes.Register();
        if (savedData != null)
        {
            savedData();
        }
        LevelStartArguments.Instance.startMission = mission;
        Application.LoadLevel(IxberioStatics.LevelOffset);
        UnityHost.Step();
    }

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
        UnityHost.Run(12f);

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
}
