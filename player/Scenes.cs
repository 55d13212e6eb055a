// The build scenes, as Unity's build settings would hold them, each built in code from the game's
// own components with only the objects and inspector fields that the code reads. Art is left blank.
using UnityEngine;

public static partial class Scenes
{
    const int MissionScenes = 12;

    public static void Register()
    {
        UnityHost.RegisterScene(0, "Splash", Splash);
        UnityHost.RegisterScene(1, "triangleMenu", MenuScene.Build);
        UnityHost.RegisterScene(2, "LoadingScreen", MenuScene.LoadingScreen);
        // The mission scenes that the menu loads by IxberioStatics.LevelOffset + region * 3 + area
        // share one level.
        for (int i = 0; i < MissionScenes; i++)
        {
            UnityHost.RegisterScene(IxberioStatics.LevelOffset + i, "Mission" + (i + 1), MissionScene.Build);
        }
    }

    /// <summary>
    /// Scene 0: two logo panels that the splash cross-fades before it loads scene 1.
    /// </summary>
    static void Splash()
    {
        SplashScreen splash = new GameObject("SplashScreen").AddComponent<SplashScreen>();
        splash.rondoPanel = Panel("rondoPanel");
        splash.fragPanel = Panel("fragPanel");
        SplashAmbient(splash);
    }

    public static UIPanel Panel(string name)
    {
        UIPanel panel = new GameObject(name).AddComponent<UIPanel>();
        Child(panel.gameObject, "logo").AddComponent<UISprite>().spriteName = "logo";
        return panel;
    }

    public static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }
}
