/*
 * Maps screen types to scene identifiers, and scene identifiers to the scene names that get
 * loaded. Lookups fall back to Scene.None and an empty string for anything unmapped.
 * SetSceneByState lets code point a screen at another scene at runtime.
 */
using System.Collections.Generic;
using Fragment.Mobile;
using UnityEngine;

public static class SceneConfig 
{
    /// <summary>
    /// Mission and Station have no entry, so they resolve to Scene.None until SetSceneByState adds
    /// one; for example, SetSceneByState(Station, Station1) makes later lookups return Station1.
    /// </summary>
    private static Dictionary<GameState.Type, Scene> StateSceneMapping = new Dictionary<GameState.Type, Scene>()
	{
        { GameState.Type.LevelSelection, Scene.LevelSelection },
        { GameState.Type.Loading, Scene.Loading },
        { GameState.Type.MainMenu, Scene.MainMenu },
        { GameState.Type.Map, Scene.Map },
        { GameState.Type.None, Scene.None }
    };

    public enum Scene
    {
        None,

        LevelSelection,

        Loading,

        MainMenu,

        Map,

        Station1,

        Station2,

        Mission1
    }

    private static Dictionary<Scene, string> _sceneNames;

    static SceneConfig()
    {
        Dictionary<Scene, string> sceneNames = new Dictionary<Scene, string>();

        sceneNames.Add(Scene.None, string.Empty);

        sceneNames.Add(Scene.LevelSelection, "triangleMenu");

        sceneNames.Add(Scene.Loading, "Loading");

        sceneNames.Add(Scene.MainMenu, "MainMenu");

        sceneNames.Add(Scene.Map, "MapView");

        sceneNames.Add(Scene.Station1, "StationScene1");

        sceneNames.Add(Scene.Station2, "StationScene2");

        sceneNames.Add(Scene.Mission1, "DoorTest");

        _sceneNames = sceneNames;
    }
    
    /// <summary>
    /// Returns the registered name, or an empty string for a scene without one.
    /// </summary>
    public static string GetSceneName(Scene scene)
    {
        string sceneName = string.Empty;

        if (_sceneNames.ContainsKey(scene))
        {
            sceneName = _sceneNames[scene];
        }
        return sceneName;
    }

    public static Scene GetSceneByState(GameState.Type state)
	{
        Scene scene = Scene.None;

		if (StateSceneMapping.ContainsKey(state))
		{
			scene = StateSceneMapping[state];
		}

		return scene;
	}

    /// <summary>
    /// Adds or replaces a mapping; the change holds for the whole process because the dictionary is
    /// static.
    /// </summary>
    public static void SetSceneByState(GameState.Type state, Scene scene)
    {
        StateSceneMapping.AddOrSet(state, scene);
    }
}
