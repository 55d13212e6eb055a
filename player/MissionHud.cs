// The mission HUD's unit and objective displays (health and task bars, objective icons, fire and
// victim counters, the status line, the truck's tank bar), the fire engine's button grid and the
// overview camera, with the prefabs and tagged level objects that their code reads.
using Assets.Plugins.FingerGestures.Scripts.Toolbox.Camera;
using Fragment;
using Fragment.RescueMobile;
using Fragment.RescueMobile.Audio;
using Fragment.RescueMobile.GUI;
using Fragment.Utility;
using UnityEngine;

public static partial class MissionScene
{
    static void MissionHud(GameObject hud, LevelRandomizer randomizer)
    {
        GameObject playing = hud.transform.Find("PlayingHud").gameObject;

        Scenes.Child(playing, "HealthBars").AddComponent<HealthBars>().healthBarPrefab = HealthBarPrefab();
        Scenes.Child(playing, "TaskProgressBars").AddComponent<TaskProgressBars>().progressBarPrefab = TaskProgressBarPrefab();
        Scenes.Child(playing, "ObjectiveIcons").AddComponent<SpawnToAllInteractableObjects>().sprite = ObjectiveIconPrefab();
        randomizer.victimPrefab.AddComponent<GuiHighlightableObject>();

        GameObject counters = Scenes.Child(playing, "FiresAndVictims");
        Fires_n_victims firesAndVictims = counters.AddComponent<Fires_n_victims>();
        firesAndVictims.firesCountLabel = Label(Button(counters, "FiresButton", firesAndVictims, "FiresClicked").gameObject, "FiresCount");
        firesAndVictims.victimsCountLabel = Label(Button(counters, "VictimsButton", firesAndVictims, "VictimsClicked").gameObject, "VictimsCount");

        Label(playing, "StatusMessage").gameObject.AddComponent<StatusMessageLabel>();

        FireEngineButtons(playing);
        Overview(playing);
    }

    static GameObject HealthBarPrefab()
    {
        GameObject bar = UnityHost.CreatePrefab("HealthBar");
        bar.AddComponent<UIWidget>();
        HealthBar health = bar.AddComponent<HealthBar>();
        health.gradient = new Gradient();
        health.anchorToUnit = true;
        health.background = Scenes.Child(bar, "HealthBackground").AddComponent<UISprite>();
        health.foreground = Scenes.Child(bar, "HealthForeground").AddComponent<UISprite>();
        return bar;
    }

    static GameObject TaskProgressBarPrefab()
    {
        GameObject bar = UnityHost.CreatePrefab("TaskProgressBar");
        bar.AddComponent<UIWidget>();
        TaskProgressBar progress = bar.AddComponent<TaskProgressBar>();
        progress.background = Scenes.Child(bar, "TaskBackground").AddComponent<UISprite>();
        progress.foreground = Scenes.Child(bar, "TaskForeground").AddComponent<UISprite>();
        return bar;
    }

    /// <summary>
    /// An objective's icon: its sprite, and a progress bar (the fire's health, a flammable's heat)
    /// whose background is the icon itself.
    /// </summary>
    static GameObject ObjectiveIconPrefab()
    {
        GameObject icon = UnityHost.CreatePrefab("ObjectiveIcon");
        UIProgressBar progress = icon.AddComponent<UIProgressBar>();
        progress.backgroundWidget = icon.AddComponent<UISprite>();
        progress.foregroundWidget = Scenes.Child(icon, "ObjectiveProgress").AddComponent<UISprite>();
        return icon;
    }

    /// <summary>
    /// The tank bar that each truck model creates beside itself under the HUD, from its resource.
    /// </summary>
    static void TankBar(PrePlacedFireEngine placed)
    {
        foreach (GameObject model in new[] { placed.fireTruck1, placed.fireTruck2, placed.fireTruck3, placed.fireTruck4 })
        {
            model.AddComponent<CreateExtinguishantAmountBar>();
        }
        GameObject bar = UnityHost.CreatePrefab("ExtinguishantAmountBar");
        bar.AddComponent<UIWidget>();
        ExtinguishantAmountBar amount = bar.AddComponent<ExtinguishantAmountBar>();
        amount.background = Scenes.Child(bar, "TankBackground").AddComponent<UISprite>();
        amount.foreground = Scenes.Child(bar, "TankForeground").AddComponent<UISprite>();
        UnityHost.RegisterResource("Prefabs/GUI/ExtinguishantAmountBar", bar);
    }

    /// <summary>
    /// The button grid beside the selected fire engine: each button shows itself by the vehicle's
    /// state.
    /// </summary>
    static void FireEngineButtons(GameObject playing)
    {
        GameObject menu = Scenes.Child(playing, "FireEngineActions");
        menu.AddComponent<UIWidget>();
        FireEngineActions actions = menu.AddComponent<FireEngineActions>();
        actions.buttonGrid = Scenes.Child(menu, "FireEngineButtons").AddComponent<UIGrid>();
        EngineActionButton<ExtinguishButton>(actions.buttonGrid, "TurretExtinguishButton");
        EngineActionButton<StopExtinguishingButton>(actions.buttonGrid, "StopButton");
        EngineActionButton<DisconnectHosesButton>(actions.buttonGrid, "DisconnectHosesButton");
        EngineActionButton<DeploySupportAmbulance>(actions.buttonGrid, "DeployAmbulanceButton");
        EngineActionButton<UnDeploySupportAmbulance>(actions.buttonGrid, "UndeployAmbulanceButton");
        EngineActionButton<DeployWaterCarrier>(actions.buttonGrid, "DeployWaterCarrierButton");
        EngineActionButton<UnDeployWaterCarrier>(actions.buttonGrid, "UndeployWaterCarrierButton");
        EngineActionButton<DropFiremanButton>(actions.buttonGrid, "LadderErrorButton");
    }

    static void EngineActionButton<T>(UIGrid grid, string name) where T : VehicleActionButton
    {
        GameObject button = Scenes.Child(grid.gameObject, name);
        button.AddComponent<UISprite>().spriteName = name;
        button.AddComponent<T>();
    }

    /// <summary>
    /// The overview button, the level's borders in both views with their renderers, the board the
    /// overview centres on, and the pinch zoom on the camera that the overview switches off.
    /// </summary>
    static void Overview(GameObject playing)
    {
        GameObject button = Scenes.Child(playing, "OverviewButton");
        OverviewMode overview = button.AddComponent<OverviewMode>();
        button.AddComponent<UIButton>().onClick.Add(new EventDelegate(overview, "EnableOverviewMode"));
        overview.overviewButtontext = Label(button, "OverviewLabel");
        overview.overviewButtontext.text = "OVERVIEW";

        MapBorders("MapBorders");
        MapBorders("MapBordersOverview");
        GameObject board = new GameObject("MainBoard");
        board.tag = "MainBoard";

        UnityEngine.Camera.main.gameObject.AddComponent<TBPinchZoom>();
    }

    static void MapBorders(string tag)
    {
        GameObject borders = new GameObject(tag);
        borders.tag = tag;
        GameObject outer = Scenes.Child(borders, tag + "Outer");
        outer.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Transparent/Diffuse"));
        GameObject inner = Scenes.Child(outer, tag + "Inner");
        inner.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Transparent/Diffuse"));
    }
}
