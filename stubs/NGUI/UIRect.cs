// Stand-in for NGUI's UIRect: the base of widgets and panels, holding the four side anchors and re-applying them.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public enum AnchorUpdate
    {
        OnEnable,
        OnUpdate,
        OnStart,
    }

    /// <summary>
    /// One side's anchor: the target, the relative point on the target's matching sides (0 = left or
    /// bottom, 1 = right or top) and the absolute offset in pixels.
    /// </summary>
    public class AnchorPoint
    {
        public Transform target;
        public float relative = 0f;
        public int absolute = 0;

        public AnchorPoint()
        {
        }

        public AnchorPoint(float relative)
        {
            this.relative = relative;
        }

        public void Set(float relative, float absolute)
        {
            this.relative = relative;
            this.absolute = Mathf.FloorToInt(absolute + 0.5f);
        }
    }

    public AnchorPoint leftAnchor = new AnchorPoint();
    public AnchorPoint rightAnchor = new AnchorPoint(1f);
    public AnchorPoint bottomAnchor = new AnchorPoint();
    public AnchorPoint topAnchor = new AnchorPoint(1f);

    public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;

    bool mStarted;

    protected bool isAnchored
    {
        get
        {
            return (leftAnchor != null && leftAnchor.target != null) || (rightAnchor != null && rightAnchor.target != null)
                || (bottomAnchor != null && bottomAnchor.target != null) || (topAnchor != null && topAnchor.target != null);
        }
    }

    /// <summary>
    /// Anchors every side to the target's point with the given pixel offsets.
    /// </summary>
    public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
    {
        Transform t = go != null ? go.transform : null;
        leftAnchor = new AnchorPoint();
        rightAnchor = new AnchorPoint();
        bottomAnchor = new AnchorPoint();
        topAnchor = new AnchorPoint();
        leftAnchor.target = t;
        rightAnchor.target = t;
        bottomAnchor.target = t;
        topAnchor.target = t;
        leftAnchor.absolute = left;
        rightAnchor.absolute = right;
        bottomAnchor.absolute = bottom;
        topAnchor.absolute = top;
        UpdateAnchors();
    }

    /// <summary>
    /// Anchors every side to the same side of the target, with no offset.
    /// </summary>
    public void SetAnchor(Transform t)
    {
        leftAnchor = new AnchorPoint(0f);
        rightAnchor = new AnchorPoint(1f);
        bottomAnchor = new AnchorPoint(0f);
        topAnchor = new AnchorPoint(1f);
        leftAnchor.target = t;
        rightAnchor.target = t;
        bottomAnchor.target = t;
        topAnchor.target = t;
        UpdateAnchors();
    }

    protected void UpdateAnchors()
    {
        if (isAnchored)
        {
            OnAnchor();
        }
    }

    /// <summary>
    /// Applies the anchors; rects that can be anchored override it.
    /// </summary>
    protected virtual void OnAnchor()
    {
    }

    /// <summary>
    /// The rect's four edges (left, bottom, right, top) in its own local space.
    /// </summary>
    protected virtual Vector4 GetLocalEdges()
    {
        return Vector4.zero;
    }

    /// <summary>
    /// The target's side position in relativeTo's space, for one axis: for a target that is a rect the
    /// point between its two sides at the relative value, else the target's own point seen through the
    /// cameras that draw it and this rect.
    /// </summary>
    protected float GetAnchorValue(AnchorPoint anchor, Transform relativeTo, bool horizontal)
    {
        Transform target = anchor.target;
        UIRect rect = target.GetComponent<UIRect>();
        if (rect != null)
        {
            Vector4 edges = rect.GetLocalEdges();
            Vector3 a = horizontal ? new Vector3(edges.x, (edges.y + edges.w) * 0.5f, 0f) : new Vector3((edges.x + edges.z) * 0.5f, edges.y, 0f);
            Vector3 b = horizontal ? new Vector3(edges.z, (edges.y + edges.w) * 0.5f, 0f) : new Vector3((edges.x + edges.z) * 0.5f, edges.w, 0f);
            a = ToLocal(relativeTo, target.TransformPoint(a));
            b = ToLocal(relativeTo, target.TransformPoint(b));
            return horizontal ? Mathf.Lerp(a.x, b.x, anchor.relative) + anchor.absolute : Mathf.Lerp(a.y, b.y, anchor.relative) + anchor.absolute;
        }
        Vector3 world = target.position;
        Camera targetCam = NGUITools.FindCameraForLayer(target.gameObject.layer);
        Camera myCam = NGUITools.FindCameraForLayer(gameObject.layer);
        if (targetCam != null && myCam != null && targetCam != myCam)
        {
            Vector3 viewport = targetCam.WorldToViewportPoint(world);
            world = myCam.ViewportToWorldPoint(viewport);
        }
        Vector3 local = ToLocal(relativeTo, world);
        return (horizontal ? local.x : local.y) + anchor.absolute;
    }

    static Vector3 ToLocal(Transform relativeTo, Vector3 world)
    {
        return relativeTo != null ? relativeTo.InverseTransformPoint(world) : world;
    }

    protected virtual void Start()
    {
        mStarted = true;
        UpdateAnchors();
    }

    protected virtual void OnEnable()
    {
        if (mStarted && updateAnchors == AnchorUpdate.OnEnable)
        {
            UpdateAnchors();
        }
    }

    protected virtual void Update()
    {
        if (updateAnchors == AnchorUpdate.OnUpdate)
        {
            UpdateAnchors();
        }
    }
}
