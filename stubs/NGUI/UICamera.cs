// Stand-in for NGUI's UICamera: marks a camera whose colliders receive UI events; Raycast finds what a screen point hits;
// the first event camera hands a drag to the object that the finger went down on.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    static List<UICamera> list = new List<UICamera>();

    /// <summary>
    /// The last hit found by Raycast.
    /// </summary>
    public static RaycastHit lastHit;

    /// <summary>
    /// The camera of the last successful Raycast.
    /// </summary>
    public static Camera currentCamera;

    /// <summary>
    /// The layers whose colliders receive events (within the camera's culling mask).
    /// </summary>
    public LayerMask eventReceiverMask = -1;

    void Awake()
    {
        list.Add(this);
    }

    void OnDestroy()
    {
        list.Remove(this);
    }

    static GameObject pressed;
    static Vector3 lastPosition;

    /// <summary>
    /// The press picks the object under the finger; each move while held sends it OnDrag with the
    /// move in pixels.
    /// </summary>
    void Update()
    {
        List<Camera> cams = ActiveCameras();
        if (cams.Count == 0 || cams[0].GetComponent<UICamera>() != this)
        {
            return;
        }
        Vector3 position = Input.mousePosition;
        if (Input.GetMouseButtonDown(0))
        {
            pressed = Raycast(position) ? lastHit.collider.gameObject : null;
        }
        else if (pressed != null && Input.GetMouseButton(0) && position != lastPosition)
        {
            pressed.SendMessage("OnDrag", (Vector2)(position - lastPosition), SendMessageOptions.DontRequireReceiver);
        }
        lastPosition = position;
    }

    /// <summary>
    /// The enabled event cameras, the highest depth first.
    /// </summary>
    internal static List<Camera> ActiveCameras()
    {
        List<Camera> result = new List<Camera>();
        for (int i = 0; i < list.Count; ++i)
        {
            UICamera uc = list[i];
            if (uc != null && uc.enabled && uc.gameObject.activeInHierarchy)
            {
                Camera cam = uc.GetComponent<Camera>();
                if (cam != null && cam.enabled)
                {
                    result.Add(cam);
                }
            }
        }
        result.Sort((a, b) => b.depth.CompareTo(a.depth));
        return result;
    }

    /// <summary>
    /// Casts a ray from the screen point through each event camera, the highest depth first, against
    /// its event layers; the first hit is kept in lastHit and its camera in currentCamera.
    /// </summary>
    public static bool Raycast(Vector3 inPos)
    {
        List<Camera> cams = ActiveCameras();
        for (int i = 0; i < cams.Count; ++i)
        {
            Camera cam = cams[i];
            UICamera uc = cam.GetComponent<UICamera>();
            Vector3 viewport = cam.ScreenToViewportPoint(inPos);
            if (viewport.x < 0f || viewport.x > 1f || viewport.y < 0f || viewport.y > 1f)
            {
                continue;
            }
            Ray ray = cam.ScreenPointToRay(inPos);
            int mask = cam.cullingMask & (int)uc.eventReceiverMask;
            float dist = cam.farClipPlane - cam.nearClipPlane;
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, dist, mask))
            {
                lastHit = hit;
                currentCamera = cam;
                return true;
            }
        }
        return false;
    }
}
