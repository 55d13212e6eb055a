// The mission level that every mission scene shares.
using UnityEngine;

public static class MissionScene
{
    public static void Build()
    {
    }
}
