// The mission scene's part that ends the loading screen: once the mission's objects are up, it
// fades the tagged loading screen out and removes it.
using UnityEngine;

public static partial class MissionScene
{
    static void LoadingScreenFade()
    {
        new GameObject("ObjectsToActivateOnAwake").AddComponent<ObjectsToActivateOnAwake>().objectsToActivate = new GameObject[0];
    }
}
