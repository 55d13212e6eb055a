// Stand-in for NGUI's UIWidget: a rectangle of the UI (centred on its transform) holding color, alpha, size and depth.
using UnityEngine;

/// <summary>
/// Keeps the widget's size in whole units of at least 2. When a side is locked by keepAspectRatio,
/// the other side is derived from aspectRatio, and any real change of size raises onChange.
/// OnAnchor runs through UIRect's anchor updates: it turns each anchored side into an edge in the
/// parent's space, then recentres and resizes the widget between those edges.
/// </summary>
public class UIWidget : UIRect
{
    public enum AspectRatioSource
    {
        Free,
        BasedOnWidth,
        BasedOnHeight,
    }

    public delegate void OnDimensionsChanged();

    /// <summary>
    /// Raised when the widget's width or height changes.
    /// </summary>
    public OnDimensionsChanged onChange;

    public float aspectRatio = 1f;

    protected Color mColor = Color.white;
    protected int mWidth = 100;
    protected int mHeight = 100;
    protected int mDepth = 0;

    AspectRatioSource mKeepAspectRatio = AspectRatioSource.Free;
    UIRoot mRoot;

    public virtual Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public float alpha
    {
        get { return color.a; }
        set
        {
            Color c = color;
            c.a = value;
            color = c;
        }
    }

    public int width
    {
        get { return mWidth; }
        set
        {
            if (mKeepAspectRatio == AspectRatioSource.BasedOnWidth)
            {
                SetDimensions(value, aspectRatio != 0f ? Mathf.RoundToInt(value / aspectRatio) : mHeight);
            }
            else if (mKeepAspectRatio == AspectRatioSource.BasedOnHeight)
            {
                SetDimensions(value, mHeight);
                aspectRatio = (float)mWidth / mHeight;
            }
            else
            {
                SetDimensions(value, mHeight);
            }
        }
    }

    public int height
    {
        get { return mHeight; }
        set
        {
            if (mKeepAspectRatio == AspectRatioSource.BasedOnHeight)
            {
                SetDimensions(Mathf.RoundToInt(value * aspectRatio), value);
            }
            else if (mKeepAspectRatio == AspectRatioSource.BasedOnWidth)
            {
                SetDimensions(mWidth, value);
                aspectRatio = (float)mWidth / mHeight;
            }
            else
            {
                SetDimensions(mWidth, value);
            }
        }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    /// <summary>
    /// Choosing a side to keep the aspect ratio by records the current width/height ratio.
    /// </summary>
    public AspectRatioSource keepAspectRatio
    {
        get { return mKeepAspectRatio; }
        set
        {
            if (mKeepAspectRatio != value)
            {
                mKeepAspectRatio = value;
                if (value != AspectRatioSource.Free && mHeight > 0)
                {
                    aspectRatio = (float)mWidth / mHeight;
                }
            }
        }
    }

    /// <summary>
    /// The UIRoot above this widget, or null.
    /// </summary>
    public UIRoot root
    {
        get
        {
            if (mRoot == null)
            {
                mRoot = NGUITools.FindInParents<UIRoot>(gameObject);
            }
            return mRoot;
        }
    }

    protected void SetDimensions(int w, int h)
    {
        w = Mathf.Max(w, 2);
        h = Mathf.Max(h, 2);
        if (w != mWidth || h != mHeight)
        {
            mWidth = w;
            mHeight = h;
            if (onChange != null)
            {
                onChange();
            }
        }
    }

    /// <summary>
    /// Snaps the widget to whole pixels: integer position and unit scale.
    /// </summary>
    public virtual void MakePixelPerfect()
    {
        Vector3 pos = transform.localPosition;
        pos.x = Mathf.Round(pos.x);
        pos.y = Mathf.Round(pos.y);
        pos.z = Mathf.Round(pos.z);
        transform.localPosition = pos;
        transform.localScale = Vector3.one;
    }

    protected override Vector4 GetLocalEdges()
    {
        return new Vector4(-mWidth * 0.5f, -mHeight * 0.5f, mWidth * 0.5f, mHeight * 0.5f);
    }

    /// <summary>
    /// Moves and sizes the widget so that each anchored side sits on its target's point.
    /// </summary>
    protected override void OnAnchor()
    {
        Transform parent = transform.parent;
        Vector3 pos = transform.localPosition;
        float lt = pos.x - mWidth * 0.5f;
        float rt = pos.x + mWidth * 0.5f;
        float bt = pos.y - mHeight * 0.5f;
        float tt = pos.y + mHeight * 0.5f;

        if (leftAnchor != null && leftAnchor.target != null)
        {
            lt = GetAnchorValue(leftAnchor, parent, true);
        }
        if (rightAnchor != null && rightAnchor.target != null)
        {
            rt = GetAnchorValue(rightAnchor, parent, true);
        }
        if (bottomAnchor != null && bottomAnchor.target != null)
        {
            bt = GetAnchorValue(bottomAnchor, parent, false);
        }
        if (topAnchor != null && topAnchor.target != null)
        {
            tt = GetAnchorValue(topAnchor, parent, false);
        }

        Vector3 newPos = new Vector3(Mathf.Round((lt + rt) * 0.5f), Mathf.Round((bt + tt) * 0.5f), pos.z);
        if (newPos != pos)
        {
            transform.localPosition = newPos;
        }
        int w = Mathf.RoundToInt(rt - lt);
        int h = Mathf.RoundToInt(tt - bt);
        if (mKeepAspectRatio == AspectRatioSource.BasedOnHeight)
        {
            w = Mathf.RoundToInt(h * aspectRatio);
        }
        else if (mKeepAspectRatio == AspectRatioSource.BasedOnWidth && aspectRatio != 0f)
        {
            h = Mathf.RoundToInt(w / aspectRatio);
        }
        SetDimensions(w, h);
    }
}
