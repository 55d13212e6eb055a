/*
 * Axe tool with a range of 6 that loads its prefab from the tools folder, and only when a game
 * instance exists. Its DropTool only logs, so it never detaches the object or clears the user.
 */
using UnityEngine;

public class Axe : BaseTool
{
    private const string PrefabName = "Axe";
    private ToolCategory[] _toolCategories;

    public override string GetPathToPrefab()
    {
        // Yields Prefabs/Tools/Axe, since the first part already ends with a separator.
        return System.IO.Path.Combine("Prefabs/Tools/",
                                      PrefabName);
    }

    public override void CreateToolObject(Vector3 position, Quaternion rotation, Transform parent = null)
    {
        if (AppManager.Game != null)
        {
            ToolObject = AppManager.Game.InstantiatePrefab(GetPathToPrefab(), position, rotation, parent);
        }
    }

    public override bool HasRange
    {
        get { return true; }
    }

    public override float Range
    {
        get
        {
            return 6;
        }
    }

    public override void DropTool(Staff user)
    {
        Debug.Log("Let's not drop the portable extinguisher!");
    }
}
