/*
 * Static game configuration. The extinguisher values are in ConfigTools.cs.
 */
using UnityEngine;

public static partial class Config
{
    private static Transform _systemObjectsParent;

    /// <summary>
    /// The parent of the persistent system objects (such as GameStateControl); it survives scene
    /// loads.
    /// </summary>
    public static Transform GetSystemObjectsParent()
    {
        if (_systemObjectsParent == null)
        {
            GameObject go = new GameObject("SystemObjects");
            Object.DontDestroyOnLoad(go);
            _systemObjectsParent = go.transform;
        }

        return _systemObjectsParent;
    }
}
