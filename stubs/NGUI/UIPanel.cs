// Stand-in for NGUI's UIPanel: a group of widgets with its own alpha; it covers the screen (no clipping).
using UnityEngine;

public class UIPanel : UIRect
{
    public delegate void OnGeometryUpdated();

    /// <summary>
    /// Raised after the panel's geometry was rebuilt: here on its first frame and whenever its size changes.
    /// </summary>
    public OnGeometryUpdated onGeometryUpdated;

    float mAlpha = 1f;
    bool mBuilt;
    float mLastWidth;
    float mLastHeight;

    public float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }

    /// <summary>
    /// The screen's width in UI units.
    /// </summary>
    public float width
    {
        get { return NGUITools.screenSize.x * UIRoot.GetPixelSizeAdjustment(gameObject); }
    }

    /// <summary>
    /// The screen's height in UI units.
    /// </summary>
    public float height
    {
        get { return NGUITools.screenSize.y * UIRoot.GetPixelSizeAdjustment(gameObject); }
    }

    protected override Vector4 GetLocalEdges()
    {
        float w = width * 0.5f;
        float h = height * 0.5f;
        return new Vector4(-w, -h, w, h);
    }

    void LateUpdate()
    {
        float w = width;
        float h = height;
        if (!mBuilt || w != mLastWidth || h != mLastHeight)
        {
            mBuilt = true;
            mLastWidth = w;
            mLastHeight = h;
            if (onGeometryUpdated != null)
            {
                onGeometryUpdated();
            }
        }
    }
}
