/*
 * Two tests drive the engine host directly instead of through player commands. The first loads
 * scene 0 and lets game time run to watch the splash fade its panels and then load scene 1. The
 * second registers scene 2 with holders for the Map and Mission states and checks that
 * GameStateControl loads it, destroys the menu's holder and keeps only the current state's holder
 * active.
 */
using UnityEngine;
using Xunit;

// The engine stand-in's state is static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

[Collection("engine")]
public class StartTests
{
    [Fact]
    public void SplashFadesItsPanelsThenLoadsTheMainMenu()
    {
        UnityHost.Reset();
        Scenes.Register();
        Application.LoadLevel(0);
        UIPanel rondo = GameObject.Find("rondoPanel").GetComponent<UIPanel>();
        UIPanel frag = GameObject.Find("fragPanel").GetComponent<UIPanel>();

        // At 2.5 s the splash is mid-fade; by 4 s in all it has loaded scene 1. The destroyed
        // panel is tested with Unity's overloaded ==, which reports it as null.
        UnityHost.Run(2.5f);
        Assert.Equal(0, Application.loadedLevel);
        Assert.True(frag.alpha > 0 && rondo.alpha < 1);

        UnityHost.Run(1.5f);
        Assert.Equal(1, Application.loadedLevel);
        Assert.True(rondo == null);
    }

    [Fact]
    public void ChangeStateLoadsTheNewScreensSceneAndHidesTheOthers()
    {
        UnityHost.Reset();
        UnityHost.RegisterScene(2, "MapView", () =>
        {
            new GameObject("Map").AddComponent<MapViewStateObjectHolder>();
            new GameObject("Mission").AddComponent<MissionStateObjectHolder>();
        });
        // This holder lives in the scene that the load replaces, so the load destroys it.
        GameObject menu = new GameObject("Menu");
        menu.AddComponent<MainMenuStateObjectHolder>();
        GameStateControl control = GameStateControl.Instance;
        Assert.Equal(GameState.Type.MainMenu, control.CurrentState.StateType);

        control.SetStateByType(GameState.Type.Map);
        UnityHost.Step();
        Assert.Equal("MapView", Application.loadedLevelName);
        Assert.Equal(GameState.Type.Map, control.CurrentState.StateType);
        Assert.True(menu == null);
        Assert.False(StateObjectHolder.IsStateInMemory(GameState.Type.MainMenu));
        GameObject map = StateObjectHolder.GetObjectsRelatedToState(GameState.Type.Map);
        GameObject mission = StateObjectHolder.GetObjectsRelatedToState(GameState.Type.Mission);
        Assert.True(map.activeSelf);
        Assert.False(mission.activeSelf);

        // Mission's holder sits in the same scene as Map's, so this switch only swaps which one is
        // active, and Map stays in memory.
        control.SetStateByType(GameState.Type.Mission);
        UnityHost.Step();
        Assert.Equal(GameState.Type.Mission, control.CurrentState.StateType);
        Assert.False(map.activeSelf);
        Assert.True(mission.activeSelf);
        Assert.True(StateObjectHolder.IsStateInMemory(GameState.Type.Map));
    }
}
