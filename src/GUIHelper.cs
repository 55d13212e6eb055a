using Fragment.Utility;
using UnityEngine;

/// <summary>
/// Lookups on the NGUI interface: its root, its layer and the tooltip anchor.
/// </summary>
public static class GUIHelper
{
    private const string TooltipTargetName = "TooltipTarget";

    /// <summary>
    /// The UIRoot that sits on the GUI layer, or null when the scene has none.
    /// </summary>
    public static UIRoot GetUIRoot()
    {
        foreach (UIRoot root in Object.FindObjectsOfType<UIRoot>())
        {
            if (root.gameObject.layer == LayerTools.ToInt(Layer.GUI))
            {
                return root;
            }
        }
        return null;
    }

    /// <summary>
    /// Puts the object on the GUI layer, and with recursive its whole hierarchy too.
    /// </summary>
    public static void SetObjectToGUILayer(GameObject gameObject, bool recursive)
    {
        gameObject.layer = LayerTools.ToInt(Layer.GUI);
        if (recursive)
        {
            for (int i = 0; i < gameObject.transform.childCount; i++)
            {
                SetObjectToGUILayer(gameObject.transform.GetChild(i).gameObject, true);
            }
        }
    }

    /// <summary>
    /// The object under the GUI root that tooltips are anchored to; created on first use. Null
    /// while there is no GUI root.
    /// </summary>
    public static GameObject GetTooltipTargetObject()
    {
        UIRoot root = GetUIRoot();
        if (root == null)
        {
            return null;
        }
        Transform existing = root.transform.FindByName(TooltipTargetName, false, true);
        if (existing != null)
        {
            return existing.gameObject;
        }
        GameObject target = new GameObject(TooltipTargetName);
        target.transform.parent = root.transform;
        target.transform.localPosition = Vector3.zero;
        target.transform.localRotation = Quaternion.identity;
        target.transform.localScale = Vector3.one;
        SetObjectToGUILayer(target, true);
        return target;
    }
}
