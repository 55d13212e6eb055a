// Stand-in for NGUI's UICamera: marks a camera whose colliders receive UI events; Raycast finds what a screen point hits.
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
