// Stand-in for NGUI's UIRoot: the top of a UI hierarchy, scaling it so that activeHeight UI units fill the screen height.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public enum Scaling
    {
        PixelPerfect,
        FixedSize,
        FixedSizeOnMobiles,
    }

    public Scaling scalingStyle = Scaling.PixelPerfect;
    public int manualHeight = 720;
    public int minimumHeight = 320;
    public int maximumHeight = 1536;

    /// <summary>
    /// The height of the screen in UI units. The player stands for the mobile build, so
    /// FixedSizeOnMobiles counts as a fixed size.
    /// </summary>
    public int activeHeight
    {
        get
        {
            int h = Mathf.Max(2, Screen.height);
            if (scalingStyle == Scaling.FixedSize || scalingStyle == Scaling.FixedSizeOnMobiles)
            {
                return manualHeight;
            }
            if (h < minimumHeight)
            {
                return minimumHeight;
            }
            if (h > maximumHeight)
            {
                return maximumHeight;
            }
            return h;
        }
    }

    /// <summary>
    /// UI units per screen pixel.
    /// </summary>
    public float pixelSizeAdjustment
    {
        get { return (float)activeHeight / Mathf.Max(2, Screen.height); }
    }

    /// <summary>
    /// UI units per screen pixel under the root above the object, or 1 when there is none.
    /// </summary>
    public static float GetPixelSizeAdjustment(GameObject go)
    {
        UIRoot root = NGUITools.FindInParents<UIRoot>(go);
        return root != null ? root.pixelSizeAdjustment : 1f;
    }

    void Start()
    {
        UpdateScale();
    }

    void Update()
    {
        UpdateScale();
    }

    /// <summary>
    /// Scales the hierarchy so that activeHeight units span the 2 units of a UI camera of size 1.
    /// </summary>
    void UpdateScale()
    {
        float size = 2f / activeHeight;
        Vector3 ls = transform.localScale;
        if (ls.x != size || ls.y != size || ls.z != size)
        {
            transform.localScale = new Vector3(size, size, size);
        }
    }
}
