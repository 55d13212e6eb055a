// Stand-in for NGUI's NGUITools: helpers for creating UI children, colliders and finding cameras.
using UnityEngine;

public static class NGUITools
{
    /// <summary>
    /// The screen's size in pixels.
    /// </summary>
    public static Vector2 screenSize
    {
        get { return new Vector2(Screen.width, Screen.height); }
    }

    /// <summary>
    /// Instantiates the prefab; under a parent it is placed at the parent's origin, unrotated, at
    /// unit scale and on the parent's layer.
    /// </summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab);
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    /// <summary>
    /// Gives the object a trigger box collider (its own, if it has one) sized to its widget.
    /// </summary>
    public static BoxCollider AddWidgetCollider(GameObject go)
    {
        if (go == null)
        {
            return null;
        }
        BoxCollider box = go.GetComponent<BoxCollider>();
        if (box == null)
        {
            box = go.AddComponent<BoxCollider>();
        }
        box.isTrigger = true;
        UIWidget widget = go.GetComponent<UIWidget>();
        if (widget == null)
        {
            widget = go.GetComponentInChildren<UIWidget>();
        }
        if (widget != null)
        {
            Vector3 center = widget.transform == go.transform ? Vector3.zero : go.transform.InverseTransformPoint(widget.transform.position);
            box.center = center;
            box.size = new Vector3(widget.width, widget.height, 0f);
        }
        return box;
    }

    /// <summary>
    /// A camera that draws the layer: an event camera first, then the main camera, then any camera.
    /// </summary>
    public static Camera FindCameraForLayer(int layer)
    {
        int layerMask = 1 << layer;
        System.Collections.Generic.List<Camera> uiCams = UICamera.ActiveCameras();
        for (int i = 0; i < uiCams.Count; ++i)
        {
            if ((uiCams[i].cullingMask & layerMask) != 0)
            {
                return uiCams[i];
            }
        }
        Camera cam = Camera.main;
        if (cam != null && (cam.cullingMask & layerMask) != 0)
        {
            return cam;
        }
        Object[] cams = Object.FindObjectsOfType(typeof(Camera));
        for (int i = 0; i < cams.Length; ++i)
        {
            cam = cams[i] as Camera;
            if (cam != null && cam.enabled && (cam.cullingMask & layerMask) != 0)
            {
                return cam;
            }
        }
        return null;
    }

    /// <summary>
    /// The nearest component of type T on the object or its ancestors.
    /// </summary>
    internal static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null)
        {
            return null;
        }
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null)
            {
                return comp;
            }
        }
        return null;
    }
}
