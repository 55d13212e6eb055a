/*
 * Drives the mission, splash, garage and loading scenes through Program.Run commands (tap, drag,
 * click, wait, key) and checks the result on scene objects or in Program.Screen's text listing of
 * sprites and labels. Each test starts a new engine process on a prefs file that belongs to its
 * test instance. Load picks the mission through LevelStartArguments before the mission level
 * loads, and StartAndDisembark also starts the mission and takes the crew off the truck. Screen
 * turns world positions into the screen coordinates that tap and drag take, and Flat drops height
 * so positions are compared on the map plane.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using Assets.Plugins.FingerGestures.Scripts.Toolbox.Camera;
using Fragment;
using Fragment.Mobile.Input;
using Fragment.RescueMobile;
using Fragment.RescueMobile.DragPaths;
using Fragment.RescueMobile.FireSimulation;
using Fragment.RescueMobile.GUI;
using UnityEngine;
using Xunit;

/// <summary>
/// The mission HUD (unit bars, objective icons and counters, the status line, the tank bar), the
/// fire engine's buttons, the overview camera and each scene's ambient visuals, reached through
/// the player's scenes and commands.
/// </summary>
[Collection("engine")]
public class HudTests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets its own new prefs file.
    /// </summary>
    readonly string prefs = Rigs.NewPrefsFile();

    [Fact]
    public void EachFiremanHasAHealthBarThatShowsOnceHeIsHurt()
    {
        Firefighter[] crew = StartAndDisembark();
        HealthBar[] bars = Object.FindObjectsOfType<HealthBar>();

        Assert.Equal(crew.Length, bars.Length);
        foreach (Firefighter fireman in crew)
        {
            // Single both finds this fireman's bar and fails if he has none or more than one.
            HealthBar own = bars.Single(b => b.TargetUnit == fireman);
            // The bar is anchored to the fireman's object, so it follows him on screen.
            Assert.Same(fireman.RelatedObject.transform, own.GetComponent<UIWidget>().leftAnchor.target);
            // At full health the bar is hidden.
            Assert.False(own.foreground.enabled);
        }

        // Half the heat that makes him collapse: the bar of half his health shows.
        crew[0].RelatedObject.GetComponentInChildren<HeatReceiver>().Heat = IxberioStatics.firefighterBurnLimitStart / 2f;
        // One frame lets the bar pick up the new heat.
        UnityHost.Step();
        HealthBar bar = bars.Single(b => b.TargetUnit == crew[0]);
        Assert.True(bar.foreground.enabled);
        Assert.InRange(bar.foreground.width, 30, 45);
    }

    [Fact]
    public void ARunningTaskShowsItsProgressBarOverTheFireman()
    {
        Firefighter[] crew = StartAndDisembark();
        // Each fireman's AI has its own progress bar, matched through TargetAI.
        TaskProgressBar bar = Object.FindObjectsOfType<TaskProgressBar>().Single(b => b.TargetAI == crew[0].RelatedObject.AI);
        Assert.False(bar.foreground.enabled);

        // The test relies on a short drag starting on the fireman to make him the unit that the
        // TakeHose button acts on.
        Program.Run("drag " + Screen(crew[0].Position) + " " + Screen(crew[0].Position + new Vector3(0.5f, 0, 0)));
        Program.Run("click TakeHose");
        // 0.2 seconds is short enough that the task is still running.
        Program.Run("wait 0.2");

        Assert.True(bar.foreground.enabled);
        // The width has to lie strictly between empty and full, so a finished or an unstarted task
        // fails the check.
        Assert.InRange(bar.foreground.width, 1, bar.background.width - 1);
    }

    [Fact]
    public void FireAndVictimHaveIconsAndCountersWhoseTapLooksAtThem()
    {
        Load();
        Program.Run("click StartMission");
        Program.Run("wait 1");
        Fire fire = Object.FindObjectOfType<Fire>();
        VictimObject victim = Object.FindObjectOfType<VictimObject>();

        string screen = Program.Screen();
        Assert.Contains("sprite ObjectiveIcon(Clone): mission_fire", screen);
        Assert.Contains("sprite ObjectiveIcon(Clone): mission_victim", screen);
        Assert.Contains("label FiresCount: 1", screen);
        Assert.Contains("label VictimsCount: 1", screen);
        // The fire's icon is anchored to the fire, so it sits over it on screen.
        Assert.Same(fire.transform, fire.guiObject.GetComponent<UISprite>().leftAnchor.target);

        Program.Run("click VictimsButton");
        Program.Run("wait 1");
        // The camera counts as centred when its x and z match the victim's to two decimals; its
        // height is ignored.
        Assert.Equal(0f, Vector2.Distance(Flat(victim.transform.position), Flat(Camera.main.transform.position)), 2);
        Program.Run("click FiresButton");
        Program.Run("wait 1");
        Assert.Equal(0f, Vector2.Distance(Flat(fire.transform.position), Flat(Camera.main.transform.position)), 2);

        // A second tap while the view still glides to the first takes the view to the second.
        Program.Run("click VictimsButton");
        // With no wait between the two clicks, the second tap arrives while the view is still
        // moving toward the victim.
        Program.Run("click FiresButton");
        Program.Run("wait 1");
        Assert.Equal(0f, Vector2.Distance(Flat(fire.transform.position), Flat(Camera.main.transform.position)), 2);
    }

    [Fact]
    public void StatusLineNamesTheSelectedUnitsActions()
    {
        Load();
        Program.Run("click StartMission");
        Program.Run("wait 1");
        Assert.Contains("label StatusMessage: Draw path to move", Program.Screen());

        // Tapping the truck selects it, which brings up the Disembark button.
        Program.Run("tap " + Screen(GameObject.FindWithTag("FireEngine").transform.position));
        Program.Run("click Disembark");
        Program.Run("wait 1");

        // Only the start of the action list is checked, so further actions after Take Hose may
        // follow in any order.
        Assert.Contains("label StatusMessage: Actions: Take Hose, ", Program.Screen());
    }

    [Fact]
    public void TruckModelPutsItsTankBarUnderTheHud()
    {
        Load();

        ExtinguishantAmountBar tank = Object.FindObjectOfType<ExtinguishantAmountBar>();
        // The tank bar is moved under the HUD root instead of staying under the truck model.
        Assert.Equal(GameObject.FindWithTag("MainUIRoot").transform, tank.transform.parent);
        Assert.Same(GameObject.FindWithTag("FireEngine").GetComponentInChildren<FireEngineInfo>(), tank.fireEngine);
        // A foreground as wide as its background means a full tank at the start.
        Assert.Equal(tank.background.width, tank.foreground.width);
        Assert.Contains("sprite TankForeground", Program.Screen());
    }

    [Fact]
    public void DisconnectAllHosesFreesTheSelectedTruckHeldByAHose()
    {
        Firefighter[] crew = StartAndDisembark();
        GameObject truck = GameObject.FindWithTag("FireEngine");
        Program.Run("drag " + Screen(crew[0].Position) + " " + Screen(crew[0].Position + new Vector3(0.5f, 0, 0)));
        Program.Run("click TakeHose");
        Program.Run("wait 1");
        // While a fireman holds its hose, the truck cannot move.
        Assert.True(truck.GetComponent<RestrictedMovement>().BlockAllMovement);

        Program.Run("tap " + Screen(truck.transform.position));
        // A truck held by a hose shows the disconnect button in place of the ambulance button.
        Assert.Contains("sprite DisconnectHosesButton", Program.Screen());
        Assert.DoesNotContain("sprite DeployAmbulanceButton", Program.Screen());
        Program.Run("click DisconnectHosesButton");
        Program.Run("wait 0.1");

        Assert.False(truck.GetComponent<RestrictedMovement>().BlockAllMovement);
        Assert.DoesNotContain("sprite DisconnectHosesButton", Program.Screen());
        Vector3 before = truck.transform.position;
        Program.Run("drag " + Screen(before) + " " + Screen(before + new Vector3(0, 0, 6)));
        Program.Run("wait 4");
        // A 6-unit drag counts as driving when the truck has covered more than 3 of those units
        // within 4 seconds.
        Assert.True(truck.transform.position.z > before.z + 3f);
    }

    [Fact]
    public void OverviewTurnsTheCameraOverTheMapWithPanAndZoomOffAndBack()
    {
        Load();
        Program.Run("click StartMission");
        Program.Run("wait 1");
        Camera camera = Camera.main;
        Vector3 before = camera.transform.position;
        float size = camera.orthographicSize;

        Program.Run("click OverviewButton");
        Program.Run("wait 1");
        // One second in, the transition is still running and both pan and zoom stay off.
        Assert.False(camera.GetComponent<CameraDragPan>().enabled);
        Assert.False(camera.GetComponent<TBPinchZoom>().enabled);
        Program.Run("wait 1.5");
        // After 2.5 seconds in total the move has ended at exactly the overview height.
        Assert.Equal(OverviewMode.HeightInOverviewMode, camera.orthographicSize);
        Assert.Equal(0f, Vector2.Distance(Flat(GameObject.FindWithTag("MainBoard").transform.position), Flat(camera.transform.position)), 2);
        // Looking straight down, within one degree.
        Assert.Equal(0f, Quaternion.Angle(Quaternion.Euler(90, 0, 0), camera.transform.rotation), 1);
        Assert.Contains("label OverviewLabel: Back", Program.Screen());

        Program.Run("click OverviewButton");
        Program.Run("wait 1");
        // On the way back, panning stays off until the camera has returned.
        Assert.False(camera.GetComponent<CameraDragPan>().enabled);
        Program.Run("wait 1.5");
        Assert.Equal(size, camera.orthographicSize);
        // The camera returns to where it was before the overview, to two decimals.
        Assert.Equal(0f, Vector3.Distance(before, camera.transform.position), 2);
        Assert.True(camera.GetComponent<CameraDragPan>().enabled);
        Assert.True(camera.GetComponent<TBPinchZoom>().enabled);
    }

    [Fact]
    public void SplashFighterAndLogoBounceInAndTheLoadingScreenSpinnerTurns()
    {
        Rigs.StartProcess(prefs);
        Scenes.Register();
        // Level 0 is the splash scene.
        Application.LoadLevel(0);
        UnityHost.Step();
        Transform fighter = GameObject.Find("SplashFighter").transform;
        // The fighter starts away from its end mark, so the next checks prove that it moved.
        Assert.NotEqual(GameObject.Find("FighterEnd").transform.localPosition, fighter.localPosition);

        Program.Run("wait 1");
        Assert.Equal(GameObject.Find("FighterEnd").transform.localPosition, fighter.localPosition);
        Assert.Equal(GameObject.Find("LogoEnd").transform.position, GameObject.Find("SplashLogo").transform.position);

        // After ten seconds on the splash, level 2 is loaded directly and the spinner is read a
        // quarter second later.
        Program.Run("wait 10");
        Application.LoadLevel(2);
        Program.Run("wait 0.25");
        // Unity reports eulerAngles between 0 and 360, so a turn of 5 degrees in the negative
        // direction reads as 355.
        Assert.Equal(360f - 5f, GameObject.Find("ProgressSpinner").transform.rotation.eulerAngles.z, 0);
    }

    [Fact]
    public void GarageCrewWearsOneOfItsUniformsAndFidgetsBetweenIdles()
    {
        Rigs.StartProcess(prefs);
        Scenes.Register();
        Application.LoadLevel(1);
        UnityHost.Step();
        GameObject crew = GameObject.Find("GarageCrew");

        // The crew's renderer wears one of the materials listed on RandomCrewTextures.
        Assert.Contains(crew.GetComponentInChildren<SkinnedMeshRenderer>().sharedMaterial, crew.GetComponent<RandomCrewTextures>().possibleMaterials);
        // The first fidget comes within the default 10 to 30 seconds of idling.
        Animation animation = crew.GetComponent<Animation>();
        bool fidgeted = false;
        // The loop runs for 31 seconds of frames, one second past the upper bound of the default
        // range, and stops at the first fidget.
        for (int frame = 0; frame < 31 / UnityHost.FrameTime && !fidgeted; frame++)
        {
            UnityHost.Step();
            fidgeted = animation.IsPlaying("scratchHead") || animation.IsPlaying("stretch");
        }
        Assert.True(fidgeted);
    }

    [Fact]
    public void MissionWeatherAndSceneryRun()
    {
        // The static wind setting outlives the scene, so it is swapped in before the load and put
        // back afterwards for the other tests.
        Vector4 calm = MobileFoliageWind._windPower;
        MobileFoliageWind._windPower = new Vector4(0.5f, -1f, 0f, 0f);
        Load();
        Program.Run("wait 2.5");
        MobileFoliageWind._windPower = calm;

        // The cloud has left its start position.
        Assert.NotEqual(new Vector3(-20, 15, 0), GameObject.Find("Cloud").transform.position);
        Assert.Equal(new Vector3(4.9f, -9.8f, 0), Physics.gravity);
        // The renderer's material must be a separate object from the volume's volumetricMaterial.
        Assert.NotSame(GameObject.Find("SmokeVolume").GetComponent<BoxVolume>().volumetricMaterial, GameObject.Find("SmokeVolume").renderer.sharedMaterial);
        Assert.Equal(new Vector2(0.5f, 0.5f), GameObject.Find("Billboard").GetComponent<MeshFilter>().sharedMesh.uv[0]);
        Assert.True(GameObject.Find("Civilian").GetComponent<Animation>().isPlaying);
        Assert.True(GameObject.Find("ScreenGlow").renderer.sharedMaterial.color.a < 1f);
        Assert.False(GameObject.Find("Main Camera").transform.Find("ExplosionEffect").gameObject.activeSelf);
        // The level's lightmaps must be the ones installed in LightmapSettings.
        Assert.Same(GameObject.Find("Level").GetComponent<MissionLightmaps>().farMaps[0], LightmapSettings.lightmaps[0].lightmapFar);
    }

    Firefighter[] StartAndDisembark()
    {
        Load();
        Program.Run("click StartMission");
        Program.Run("wait 1");
        Program.Run("tap " + Screen(GameObject.FindWithTag("FireEngine").transform.position));
        Program.Run("click Disembark");
        Program.Run("wait 1");
        // allUnits may hold other unit types; OfType keeps only the firefighters.
        return StaffManager.Instance.allUnits.OfType<Firefighter>().ToArray();
    }

    /// <summary>
    /// The mission level as the menu loads it for the first mission after the tutorials.
    /// </summary>
    void Load()
    {
        Rigs.StartProcess(prefs);
        Scenes.Register();
        // The mission has to be set before the level loads, because the scene reads it from
        // LevelStartArguments.
        LevelStartArguments.Instance.startMission = MissionObjective.Missions.HouseAndVictim_1;
        Application.LoadLevel(IxberioStatics.LevelOffset);
        UnityHost.Step();
    }

    static Vector2 Flat(Vector3 position)
    {
        return new Vector2(position.x, position.z);
    }

    static string Screen(Vector3 world)
    {
        // Invariant culture keeps a dot as the decimal separator whatever the machine's culture,
        // so the command text parses the same everywhere; the depth z is dropped.
        Vector3 point = Camera.main.WorldToScreenPoint(world);
        return point.x.ToString(CultureInfo.InvariantCulture) + " " + point.y.ToString(CultureInfo.InvariantCulture);
    }
}
