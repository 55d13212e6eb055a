// Stand-in for NGUI's UITable: stacks its active children by their widgets' sizes, downward (in columns if set).
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
    /// <summary>
    /// Children per row; 0 means a single column.
    /// </summary>
    public int columns = 0;
    public Vector2 padding = Vector2.zero;

    /// <summary>
    /// Set to lay the children out again on the next Update.
    /// </summary>
    public bool repositionNow = false;

    void Start()
    {
        Reposition();
    }

    void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    /// <summary>
    /// Places the active children in child order, each child's widgets' bounds starting where the
    /// previous one ended (plus padding); a row is as tall as its tallest child and a column as wide
    /// as its widest.
    /// </summary>
    public void Reposition()
    {
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform child = transform.GetChild(i);
            if (child.gameObject.activeSelf)
            {
                children.Add(child);
            }
        }
        if (children.Count == 0)
        {
            return;
        }

        int cols = columns > 0 ? columns : 1;
        int rows = (children.Count + cols - 1) / cols;
        Bounds[] bounds = new Bounds[children.Count];
        float[] colWidth = new float[cols];
        float[] rowHeight = new float[rows];
        for (int i = 0; i < children.Count; ++i)
        {
            bounds[i] = CalculateBounds(children[i]);
            colWidth[i % cols] = Mathf.Max(colWidth[i % cols], bounds[i].size.x);
            rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], bounds[i].size.y);
        }

        float yOffset = 0f;
        for (int row = 0; row < rows; ++row)
        {
            float xOffset = 0f;
            for (int col = 0; col < cols; ++col)
            {
                int i = row * cols + col;
                if (i >= children.Count)
                {
                    break;
                }
                Bounds b = bounds[i];
                Vector3 pos = children[i].localPosition;
                pos.x = xOffset + padding.x + b.extents.x - b.center.x;
                pos.y = -(yOffset + padding.y + b.extents.y + b.center.y);
                children[i].localPosition = pos;
                xOffset += colWidth[col] + padding.x * 2f;
            }
            yOffset += rowHeight[row] + padding.y * 2f;
        }
    }

    /// <summary>
    /// The bounds of the active widgets under the child, in the child's own space.
    /// </summary>
    static Bounds CalculateBounds(Transform child)
    {
        UIWidget[] widgets = child.GetComponentsInChildren<UIWidget>();
        bool found = false;
        Vector3 min = Vector3.zero;
        Vector3 max = Vector3.zero;
        for (int i = 0; i < widgets.Length; ++i)
        {
            UIWidget w = widgets[i];
            if (!w.enabled)
            {
                continue;
            }
            Vector3 a = child.InverseTransformPoint(w.transform.TransformPoint(new Vector3(-w.width * 0.5f, -w.height * 0.5f, 0f)));
            Vector3 c = child.InverseTransformPoint(w.transform.TransformPoint(new Vector3(w.width * 0.5f, w.height * 0.5f, 0f)));
            Vector3 lo = Vector3.Min(a, c);
            Vector3 hi = Vector3.Max(a, c);
            if (!found)
            {
                min = lo;
                max = hi;
                found = true;
            }
            else
            {
                min = Vector3.Min(min, lo);
                max = Vector3.Max(max, hi);
            }
        }
        return new Bounds((min + max) * 0.5f, max - min);
    }
}
