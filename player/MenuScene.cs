// Scene 1, the main menu, and the loading screen.
using UnityEngine;

public static class MenuScene
{
    public static void Build()
    {
        new GameObject("MainMenu").AddComponent<MainMenuStateObjectHolder>();
    }

    public static void LoadingScreen()
    {
    }
}
