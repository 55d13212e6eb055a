/*
 * Medical kit tool that instantiates its prefab from a fixed path when a game instance exists; all
 * other behaviour is BaseTool's.
 */
using UnityEngine;

public class ParamedicKit : BaseTool
{
    private const string PrefabPath = "Prefabs/Tools/ParamedicKit";
    private ToolCategory[] _categories;

    public override void CreateToolObject(Vector3 position, Quaternion rotation, Transform parent = null)
    {
        if (AppManager.Game != null)
        {
            ToolObject = AppManager.Game.InstantiatePrefab(PrefabPath, position, rotation, parent);
        }
    }
}
