/*
 * Entry point to the running game: loads the scene that belongs to a screen. Game (the mission
 * scene's GameManager) is in AppManagerGame.cs.
 */
using UnityEngine;

public static partial class AppManager
{
    /// <summary>
    /// Scene.None has no scene name, so nothing is loaded for it.
    /// </summary>
    public static void LoadLevel(SceneConfig.Scene scene)
    {
        string sceneName = SceneConfig.GetSceneName(scene);

        if (sceneName.Length > 0)
        {
            Application.LoadLevel(sceneName);
        }
    }
}
