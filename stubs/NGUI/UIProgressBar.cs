// Stand-in for NGUI's UIProgressBar: a 0..1 value that runs its onChange delegates when it changes.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    /// <summary>
    /// The bar whose onChange delegates are running.
    /// </summary>
    public static UIProgressBar current;

    public UIWidget foregroundWidget;
    public UIWidget backgroundWidget;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    protected float mValue = 1f;

    /// <summary>
    /// The value, kept within 0..1; a change runs the onChange delegates with current set to this bar.
    /// </summary>
    public float value
    {
        get { return mValue; }
        set
        {
            float val = Mathf.Clamp01(value);
            if (mValue != val)
            {
                mValue = val;
                NotifyChange();
            }
        }
    }

    protected void NotifyChange()
    {
        if (current == null)
        {
            current = this;
            try
            {
                EventDelegate.Execute(onChange);
            }
            finally
            {
                current = null;
            }
        }
    }

    protected virtual void Start()
    {
        NotifyChange();
    }
}
