// Shared test helpers: a new process on its own saved data, a mission played from the start, and the player's drags and clicks on the level.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Fragment.RescueMobile;
using Fragment.RescueMobile.AI;
using Fragment.RescueMobile.Audio;
using Fragment.RescueMobile.CarrySystem;
using Fragment.RescueMobile.FireSimulation;
using Fragment.RescueMobile.Interaction;
using UnityEngine;
using Xunit;

public static class Rigs
{
    /// <summary>
    /// Starts a fresh engine whose PlayerPrefs live in the given file (a "new process" when the
    /// file was saved before).
    /// </summary>
    public static void StartProcess(string prefsFile)
    {
        // The scenes left from the last run save their prefs as they close, so they close first.
        UnityHost.Reset();
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", prefsFile);
        UnityHost.Reset();
        // A new process starts the menu facing the lobby (the menu keeps its last face in a static).
        MenuRotator.previousYRotation = 0f;
        // Nor has it quit: the highlight controller that a quit blocks is made anew.
        foreach (string field in new[] { "_instance", "_blockInstantiation" })
        {
            typeof(Fragment.RescueMobile.GUI.HighlightController).GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        }
    }

    static string dataFolder;

    /// <summary>
    /// The test run's saved data goes to a folder of its own, never to the player's.
    /// </summary>
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void UseOwnDataFolder()
    {
        dataFolder = Path.Combine(Path.GetTempPath(), "tests-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataFolder);
    }

    /// <summary>
    /// Removes the run's data folder once the "engine" collection (every test) is done.
    /// </summary>
    public sealed class DataFolder : IDisposable
    {
        public void Dispose()
        {
            if (Directory.Exists(dataFolder))
            {
                Directory.Delete(dataFolder, true);
            }
        }
    }

    public static string NewPrefsFile()
    {
        return Path.Combine(dataFolder, "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
    }

    /// <summary>
    /// A mission played as the menu starts it: the saved data (if any), the mission chosen, its
    /// scene loaded, START clicked and a moment for the crew to be seated.
    /// </summary>
    public static void PlayMission(MissionObjective.Missions mission, Action savedData = null)
    {
        LoadMission(mission, savedData);
        Program.Run("click StartMission");
        Program.Run("wait 2");
    }

    /// <summary>
    /// The menu's part: the saved data (if any), the mission chosen and its scene loaded.
    /// </summary>
    public static void LoadMission(MissionObjective.Missions mission, Action savedData = null)
    {
        StartProcess(NewPrefsFile());
        Scenes.Register();
        if (savedData != null)
        {
            savedData();
        }
        LevelStartArguments.Instance.startMission = mission;
        Application.LoadLevel(IxberioStatics.LevelOffset);
        UnityHost.Step();
    }

    /// <summary>
    /// Where a point of the level is on the screen, as a command's "x y".
    /// </summary>
    public static string OnScreen(Vector3 world)
    {
        Vector3 point = Camera.main.WorldToScreenPoint(world);
        return point.x.ToString(CultureInfo.InvariantCulture) + " " + point.y.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The player's drag from one point of the level to another (a unit moved, or the view panned).
    /// </summary>
    public static void DragOver(Vector3 from, Vector3 to)
    {
        Program.Run("drag " + OnScreen(from) + " " + OnScreen(to));
    }

    /// <summary>
    /// The player's order to a unit: a drag to the spot, time to walk there, the action picked from
    /// the action menu and time to carry it out.
    /// </summary>
    public static void Order(Firefighter unit, Vector3 spot, float walk, string action, float work)
    {
        DragOver(unit.Position, spot);
        UnityHost.Run(walk);
        Program.Run("click " + action);
        UnityHost.Run(work);
    }

    /// <summary>
    /// The crew let out of the selected truck by the Disembark button.
    /// </summary>
    public static Firefighter[] Disembark()
    {
        Program.Run("click Disembark");
        return StaffManager.Instance.allUnits.OfType<Firefighter>().ToArray();
    }
}

/// <summary>
/// The tests share the engine's static state: they run as one collection, which leaves no files behind.
/// </summary>
[CollectionDefinition("engine")]
public class EngineCollection : ICollectionFixture<Rigs.DataFolder>
{
}
