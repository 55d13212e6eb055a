// Shared test rigs: the scene parts, prefabs, saved-data files and input gestures that several test classes build the same way.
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
    /// A firefighter built by Enlist, with the parts of him that the tests drive and check.
    /// </summary>
    public class Crew
    {
        public Firefighter Unit;
        public ObjectCarrier Carrier;
        public ActionPerformer Performer;

        public ActionSelector Selector
        {
            get { return Performer.ActionSelector; }
        }

        /// <summary>
        /// Picks an action as the action menu does.
        /// </summary>
        public void Choose<T>() where T : PerformableAction
        {
            Selector.SelectedAction = Selector.AllActions.OfType<T>().First();
        }
    }

    /// <summary>
    /// Starts a fresh engine and builds a scene from the given parts, as a scene load does.
    /// </summary>
    public static void Scene(Action build)
    {
        UnityHost.Reset();
        UnityHost.Build(build);
    }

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

    public static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    public static T Child<T>(GameObject parent, string name) where T : Component
    {
        return Child(parent, name).AddComponent<T>();
    }

    /// <summary>
    /// The audio manager (with no notification sounds) and the GameManager a mission scene holds.
    /// </summary>
    public static void AudioAndGameManager()
    {
        GameObject audio = new GameObject("AudioManager");
        audio.tag = "audioManager";
        audio.AddComponent<AudioManager>().generalSounds = new GeneralNotificationSound[0];

        new GameObject("GameManager").AddComponent<GameManager>();
    }

    /// <summary>
    /// The movement target prefab a fireman follows, carrying his action selector with its
    /// kinematic rigid body.
    /// </summary>
    public static GameObject FiremanTargetPrefab()
    {
        GameObject targetPrefab = UnityHost.CreatePrefab("FiremanTarget");
        targetPrefab.AddComponent<MovementTarget>();
        GameObject selectorObject = Child(targetPrefab, "ActionSelector");
        selectorObject.AddComponent<FiremanActionSelector>().autoUpdateCollider = true;
        selectorObject.AddComponent<Rigidbody>().isKinematic = true;
        return targetPrefab;
    }

    /// <summary>
    /// The fireman prefab's body: animation, carrier, animator with its clips and the StaffAI.
    /// </summary>
    public static GameObject FiremanBody(Vector3 position)
    {
        GameObject body = new GameObject("Fireman");
        body.transform.position = position;
        MissionScene.FiremanAnimations(body);
        return body;
    }

    /// <summary>
    /// The fireman's action performer, his follower of the movement target prefab and the heat
    /// receiver below him.
    /// </summary>
    public static void FiremanControls(GameObject body, GameObject targetPrefab)
    {
        body.AddComponent<ActionPerformer>();
        body.AddComponent<FollowMovementTarget>().targetPrefab = targetPrefab;
        GameObject heat = Child(body, "HeatReceiver");
        heat.transform.localPosition = Vector3.zero;
        heat.AddComponent<HeatReceiver>();
    }

    /// <summary>
    /// Makes the built fireman body a Firefighter unit, as the game does when it spawns him.
    /// </summary>
    public static Crew Enlist(GameObject body)
    {
        Firefighter unit = new Firefighter();
        unit.InitView(body);

        return new Crew
        {
            Unit = unit,
            Carrier = body.GetComponent<ObjectCarrier>(),
            Performer = body.GetComponent<ActionPerformer>()
        };
    }

    /// <summary>
    /// A victim as the victim prefab holds it: a touch collider, its animation and the clips for
    /// lying (or standing) and being carried.
    /// </summary>
    public static VictimObject Victim(Vector3 position, string notCarriedClip)
    {
        GameObject victimObject = new GameObject("Victim");
        victimObject.transform.position = position;
        victimObject.AddComponent<SphereCollider>().radius = 0.5f;
        victimObject.AddComponent<Animation>();
        VictimObject victim = victimObject.AddComponent<VictimObject>();
        victim.notCarriedAnimation = MissionScene.Clip(notCarriedClip, 1f);
        victim.carriedAnimation = MissionScene.Clip("carried", 1f);
        return victim;
    }

    /// <summary>
    /// A mission played as the menu starts it: the saved data (if any), the mission chosen, its
    /// scene loaded, START clicked and a moment for the crew to be seated.
    /// </summary>
    public static void PlayMission(MissionObjective.Missions mission, Action savedData = null)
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
        Program.Run("click StartMission");
        Program.Run("wait 2");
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
